/*
 * Locates the laufendeNummer part inside article numbers and fills it in or regenerates it. Arau
 * entries filtered on arau_key_gebe = 1 are loaded once into an IArtikelnummerVerwalter, which
 * reports the one-based start position and the width of that part. SetzeLaufendeNummerIn copies
 * that slice of agru_anr into artikel.Lfdnr, while SetzeDieLaufendeNummerFuerArtikel hands changed
 * articles to the IArtikelnummerSetzer. InitialisiereImplementation must run first so that both
 * services get the database access.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class LaufendeNummerErmittler : ILaufendeNummerErmittler
    {
        private readonly IArauService _ArauImplementation;
        private readonly IArtikelnummerSetzer _ArtikelnummerSetzer;
        /// <summary>
        /// Built on first need and then kept, so later server parameters do not reload the Arau
        /// list.
        /// </summary>
        private IArtikelnummerVerwalter _ArtikelnummerVerwalter;
        private IDbZugriff _DbZugriff;
        private ServerParameter _ServerParameter;
        private Artikel _Artikel;
        /// <summary>
        /// One-based, because SetzeLaufendeNummerIn subtracts 1 from it. It stays 0 until a
        /// position has been read.
        /// </summary>
        private Int32 _StartIndex;
        private Int32 _Laenge;

        public LaufendeNummerErmittler()
        {
            _ArauImplementation = new ArauImplementation();
            _ArtikelnummerSetzer = new ArtikelnummerSetzer();
        }
        
        public LaufendeNummerErmittler(IArauService arauImplementation, IArtikelnummerSetzer artikelnummerSetzer)
        {
            _ArauImplementation = arauImplementation;
            _ArtikelnummerSetzer = artikelnummerSetzer;
        }

        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
            _ArauImplementation.InitialisiereImplementation(_DbZugriff);
            _ArtikelnummerSetzer.InitialisiereImplementation(_DbZugriff);
        }

        /// <summary>
        /// Must run before SetzeLaufendeNummerIn, which otherwise sees _StartIndex 0 and does
        /// nothing.
        /// </summary>
        public void ErzeugeArtikelnummerVerwalterUndErmittleLfdnrIndex(ServerParameter serverParameter)
        {
            _ServerParameter = serverParameter;
            _ErzeugeArtikelnummerVerwalter();
            _ErmittleDenStartIndexDerLaufendenNummer();
            _ErmittleDieLaengeDerLaufendenNummer();
        }

        public void SetzeLaufendeNummerIn(Artikel artikel)
        {
            // A start below 1, including the unset 0, leaves Lfdnr unchanged.
            if (_StartIndex < 1)
                return;
            // Example: agru_anr AB12345X with start 3 and length 5 gives 12345. Substring throws
            // when the number is shorter than start - 1 + length.
            artikel.Lfdnr = artikel.Grunddaten.agru_anr.Substring(_StartIndex - 1, _Laenge);
        }

        public Artikel SetzeDieLaufendeNummerFuerArtikel(ServerParameter serverParameter, Artikel artikel)
        {
            _PruefeParameter(serverParameter, artikel);
            _SpeichereParameter(serverParameter, artikel);
            // An unchanged article number is returned as given, and neither service is called.
            if (_Artikel.ArtikelnummerHatSichGeaendert)
            {
                // Position and width are read again on each call, although the verwalter itself is
                // reused.
                _SetzeDieLaufendeNummerImArtikel();
            }
            return _Artikel;
        }

        private void _PruefeParameter(ServerParameter serverParameter, Artikel artikel)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
            if (artikel == null)
            {
                throw new ArgumentNullException("artikel");
            }
        }

        private void _SpeichereParameter(ServerParameter serverParameter, Artikel artikel)
        {
            _ServerParameter = serverParameter;
            _Artikel = artikel;
        }

        private void _SetzeDieLaufendeNummerImArtikel()
        {
            _ErzeugeArtikelnummerVerwalter();
            _ErmittleDenStartIndexDerLaufendenNummer();
            _ErmittleDieLaengeDerLaufendenNummer();
            _SetzeDieArtikelnummer();
        }

        private void _ErzeugeArtikelnummerVerwalter()
        {
            if (_ArtikelnummerVerwalter != null)
                return;
            var aliasListe = _ArauImplementation.HoleAlleFuerFilter(_ServerParameter, _ErstelleFilterkriterienFuerArau());
            _ArtikelnummerVerwalter = ErstelleArtikelnummerVerwalter(aliasListe);
        }

        private void _ErmittleDenStartIndexDerLaufendenNummer()
        {
            _StartIndex =_ArtikelnummerVerwalter.ErmittleStartPositionVon(Artikeleigenschaft.laufendeNummer);
        }

        private void _ErmittleDieLaengeDerLaufendenNummer()
        {
            _Laenge = _ArtikelnummerVerwalter.ErmittleEigenschaftsbreiteFuer(Artikeleigenschaft.laufendeNummer);
        }

        private void _SetzeDieArtikelnummer()
        {
           // The article returned by the setter replaces the stored one and is what the caller
           // receives.
           _Artikel = _ArtikelnummerSetzer.SetzeArtikelnummerIn(_ServerParameter, _Artikel, _StartIndex, _Laenge);
        }

        private List<Filterkriterium> _ErstelleFilterkriterienFuerArau()
        {
            return new List<Filterkriterium> {
                new Filterkriterium { Filtertyp = Filtertyp.FilterFestKriterium, Operator = "=", Tabellenfeld = "arau_key_gebe", Wert = 1 }
            };
        }

        /// <summary>
        /// A public, reassignable factory, so a different IArtikelnummerVerwalter can be built from
        /// the same Arau list.
        /// </summary>
        public Func<System.Collections.ObjectModel.ObservableCollection<Arau>, IArtikelnummerVerwalter> ErstelleArtikelnummerVerwalter = arau => new ArtikelnummerVerwalter(arau);
    }
}
