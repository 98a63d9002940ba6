/*
 * Fills derived flags and key figures into an existing article record. It first checks that the
 * server parameters, the article, its base data and its variant are present, and keeps them in
 * fields. It then lets the key-figure determiner enter its values. Finally it asks, using the
 * article's base key and variant key, whether bookings and barcodes exist, and writes both answers
 * back onto the same article.
 */
using System;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Artikelverwaltung;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikeldatenZusatzinfoErweiterer : IArtikeldatenZusatzinfoErweiterer
    {
        private readonly IArtikelKennzahlenErmittler _ArtikelKennzahlenErmittler;
        private readonly IArtikelBebuchtImplementation _ArtikelBebuchtImplementation;
        private readonly IAeanService _AeanImplementation;

        private ServerParameter _ServerParameter;
        private Artikeldaten _Artikel;

        /// <summary>
        /// The parameterless constructor wires in the concrete key-figure determiner, booking check
        /// and barcode service; the other constructor takes them as interfaces so they can be
        /// replaced.
        /// </summary>
        public ArtikeldatenZusatzinfoErweiterer() : this(new ArtikelKennzahlenErmittler(), new ArtikelBebuchtImplementation(), new AeanImplementation())
        {
            
        }

        public ArtikeldatenZusatzinfoErweiterer(IArtikelKennzahlenErmittler artikelKennzahlenErmittler, IArtikelBebuchtImplementation artikelBebuchtImplementation, IAeanService aeanImplementation)
        {
            _ArtikelKennzahlenErmittler = artikelKennzahlenErmittler;
            _ArtikelBebuchtImplementation = artikelBebuchtImplementation;
            _AeanImplementation = aeanImplementation;
        }

        public void ErmittleWerte(ServerParameter serverParameter, Artikeldaten artikel)
        {
            // Validation has to come first because it assigns _ServerParameter and _Artikel, which
            // the following steps read, and it ensures Grunddaten and Ausfuehrung are non-null
            // before their keys are read.
            _PruefeParameter(serverParameter, artikel);
            _ArtikelKennzahlenErmittler.TrageWerteEin(_ServerParameter, _Artikel);
            _Artikel.ArtikelWurdeBebucht = _ArtikelBebuchtImplementation.GibtEsBuchungenFuer(_ServerParameter, _Artikel.Grunddaten.agru_key_agru, _Artikel.Ausfuehrung.aaus_key_aaus);
            _Artikel.ArtikelHatBarcodes = _AeanImplementation.GibtEsBarcodesFuer(_ServerParameter, _Artikel.Grunddaten.agru_key_agru, _Artikel.Ausfuehrung.aaus_key_aaus);
        }

        private void _PruefeParameter(ServerParameter serverParameter, Artikeldaten artikel)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
            if (artikel == null)
            {
                throw new ArgumentNullException("artikel");
            }
            if (artikel.Grunddaten == null)
            {
                throw new ArgumentException("artikel.Grunddaten");
            }
            if (artikel.Ausfuehrung == null)
            {
                throw new ArgumentException("artikel.Ausfuehrung");
            }
            _ServerParameter = serverParameter;
            _Artikel = artikel;
        }
    }
}
