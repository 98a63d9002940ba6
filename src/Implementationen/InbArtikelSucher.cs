/*
 * Looks up one article from a free-text search string and, when the same string also carries a
 * size, writes that size into the found article. ErmittleArtikel runs the steps in order:
 * parameter check, article lookup by number, size extraction and size lookup, then copying the
 * size fields onto the article. The size lookup needs the article's agru_gg value, so it can only
 * run after an article was found. The input processor holds the split size as state between its
 * parse call and the following read.
 */
using System;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    ///     Ermittelt einen Artikel anhand der Nummer und der Grösse
    /// </summary>
    public class InbArtikelSucher : IInbArtikelSucher
    {
        /// <summary>
        /// Upper limit of hits requested from both search services.
        /// </summary>
        private const int _MaximaleAnzahlTreffer = 50;
        private readonly IArtikelEingabeBearbeiter _ArtikelEingabeBearbeiter;
        private readonly IArtikelSucheService _ArtikelSucheService;
        private readonly IGroessengangGroessseBearbeiter _GroessengangGroesseBearbeiter;
        private readonly IGroesseSucheService _GroesseSucheService;

        /// <summary>
        /// Wires the default implementations; the second constructor lets callers supply their own
        /// services.
        /// </summary>
        public InbArtikelSucher()
            : this(
                new ArtikelSucheImplementation(),
                new ArtikelEingabeBearbeiter(),
                new GroessengangGroesseBearbeiter(),
                new GroesseSucheImplementation()) { }

        public InbArtikelSucher(IArtikelSucheService artikelSucheService,
                                IArtikelEingabeBearbeiter artikelEingabeBearbeiter,
                                IGroessengangGroessseBearbeiter groessengangGroesseBearbeiter,
                                IGroesseSucheService groesseSucheService)
        {
            _ArtikelSucheService = artikelSucheService;
            _ArtikelEingabeBearbeiter = artikelEingabeBearbeiter;
            _GroessengangGroesseBearbeiter = groessengangGroesseBearbeiter;
            _GroesseSucheService = groesseSucheService;
        }

        /// <summary>
        /// Returns null when the text is blank or does not match exactly one article. Returns the
        /// article without size data when no size is given or no size is found. Throws
        /// ArgumentNullException for a null serverParameter before any search runs.
        /// </summary>
        public ArtikelSuche ErmittleArtikel(ServerParameter serverParameter,
                                                       string suchText)
        {
            _PruefeServerParameter(serverParameter);
            var suchArtikel = _ErmittleArtikel(serverParameter, suchText);

            if (suchArtikel == null)
            {
                return null;
            }

            var suchGroesse = _ErmittleArtikelGroesse(serverParameter, suchText, suchArtikel.agru_gg);

            if (suchGroesse == null)
            {
                return suchArtikel;
            }

            _TrageGroesseInDenArtikelEin(suchArtikel, suchGroesse);

            return suchArtikel;
        }

        private ArtikelSuche _ErmittleArtikel(ServerParameter parameter,
                                                         string suchText)
        {
            if (string.IsNullOrWhiteSpace(suchText))
            {
                return null;
            }

            var suchergebnis = _ArtikelSucheService.HoleSuchergebnisViaArtikelnummer(parameter,
                                                                                     string.Empty,
                                                                                     suchText,
                                                                                     _MaximaleAnzahlTreffer);

            // Only a unique hit counts; with two to fifty matches the search is treated as
            // ambiguous and yields null rather than picking one.
            if (suchergebnis == null || suchergebnis.Count != 1)
            {
                return null;
            }

            return suchergebnis.First();
        }

        private GroesseSuche _ErmittleArtikelGroesse(ServerParameter serverParameter,
                                                     string suchtext,
                                                     string groessengang)
        {
            // The split result is read from the processor's Groesse property, so this call must
            // come before that read. The processor instance lives as long as this object, and its
            // Groesse reflects the latest parse.
            _ArtikelEingabeBearbeiter.ZerlegeArtikelEingabe(suchtext);

            if (string.IsNullOrEmpty(_ArtikelEingabeBearbeiter.Groesse))
            {
                return null;
            }

            // The size is combined with the article's size range, so the lookup searches for the
            // size within that range.
            var groessengangGroesse = _GroessengangGroesseBearbeiter.ErstelleGroessengangGroesseString(groessengang,
                                                                                                       _ArtikelEingabeBearbeiter.Groesse);

            var suchergebnis = _GroesseSucheService.HoleSuchergebnis(serverParameter,
                                                                     groessengangGroesse,
                                                                     _MaximaleAnzahlTreffer);

            if (suchergebnis == null || !suchergebnis.Any())
            {
                return null;
            }

            // Several matching sizes are possible; the first one returned by the service is taken.
            return suchergebnis.FirstOrDefault();
        }

        private void _TrageGroesseInDenArtikelEin(ArtikelSuche suchArtikel,
                                                  GroesseSuche suchGroesse)
        {
            // Changes the article object returned by the search in place; pos_ref is cast to int.
            suchArtikel.grps_pos_ref = (int)suchGroesse.grps_pos_ref;
            suchArtikel.grps_groesse = suchGroesse.grps_groesse;
        }

        private void _PruefeServerParameter(ServerParameter serverParameter)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException(nameof(serverParameter));
            }
        }
    }
}
