/*
 * Collects two key figures for an article variant. ErmittleDaten checks the server parameters and
 * the article, stores them in fields, and then builds a KennzahlenWerteAaus from two lookups. The
 * first is the goods-receipt date of the first Aaus record that matches the variant's two keys.
 * The second asks the IArtikelBebuchtErmittler whether postings exist for the article and variant.
 * Every step reads the stored fields, so each call overwrites the previous call's state.
 */
using GlobaleDefinitionen;
using Implementationen;
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class KennzahlenAuswertungAaus : IKennzahlenAuswertungAaus
    {
        private readonly IAausService _AausImplementation;
        private readonly IArtikelBebuchtErmittler _ArtikelBebuchtErmittler;
        private ServerParameter _ServerParameter;
        private Artikeldaten _Artikel;

        public KennzahlenAuswertungAaus() : this(new AausImplementation(), new ArtikelBebuchtErmittler()) { }

        public KennzahlenAuswertungAaus(IAausService aausImplementation, IArtikelBebuchtErmittler artikelBebuchtErmittler)
        {
            _AausImplementation = aausImplementation;
            _ArtikelBebuchtErmittler = artikelBebuchtErmittler;
        }

        public KennzahlenWerteAaus ErmittleDaten(ServerParameter serverParameter, Artikeldaten artikel)
        {
            _UebernehmeParameter(serverParameter, artikel);
            return _ErmittleKennzahlWerteAaus();
        }

        private void _UebernehmeParameter(ServerParameter serverParameter, Artikeldaten artikel)
        {
            // Both checks run before anything is stored, so a null argument throws and the fields
            // keep the previous call's values.
            if (serverParameter == null) throw new ArgumentNullException("serverParameter");
            if (artikel == null) throw new ArgumentNullException("artikel");

            _ServerParameter = serverParameter;
            _Artikel = artikel;
        }

        private KennzahlenWerteAaus _ErmittleKennzahlWerteAaus()
        {
            return new KennzahlenWerteAaus() { LetzterWareneingang = _HoleLetzterWareneingang(), ArtikelHatBuchungen = _ErmittleObArtikelBebuchtWurde() };
        }

        private DateTime? _HoleLetzterWareneingang()
        {
            var daten = _AausImplementation.HoleAlleFuerFilter(_ServerParameter, _ErstelleFilterFuerAaus());
            // No matching record, or a null result, gives a null date rather than an exception.
            if (daten == null || daten.Count == 0) return null;

            // Only the first row counts; which row comes first depends on the ordering the service
            // uses.
            return daten[0].aaus_war_eing_dat;
        }

        private IList<Filterkriterium> _ErstelleFilterFuerAaus()
        {
            // Matches both the article key and the variant key stored on Ausfuehrung, each
            // compared as an integer with equality.
            return new List<Filterkriterium>
            {
                new Filterkriterium {Filtertyp = Filtertyp.Integer, Operator = "=", Tabellenfeld = "aaus_key_agru", Wert = _Artikel.Ausfuehrung.aaus_key_agru},
                new Filterkriterium {Filtertyp = Filtertyp.Integer, Operator = "=", Tabellenfeld = "aaus_key_aaus", Wert = _Artikel.Ausfuehrung.aaus_key_aaus}
            };
        }

        private bool _ErmittleObArtikelBebuchtWurde()
        {
            return _ArtikelBebuchtErmittler.GibtEsBuchungenFuer(_ServerParameter, _Artikel.Grunddaten.agru_key_agru, _Artikel.Ausfuehrung.aaus_key_aaus);
        }
    }
}
