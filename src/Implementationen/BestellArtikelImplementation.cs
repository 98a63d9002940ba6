/*
 * Builds the article list for an order letter. It loads the articles and their assortment rows for
 * one Fili key. For each article it filters that article's rows, fills size gaps, sorts and groups
 * them, and computes price jumps and totals. It then drops articles whose total quantity is zero
 * and sets the display data for the rest. Each HoleAlleFuerParameter call stores the server
 * parameter, order parameter and resource manager in fields that the private helpers read. The
 * helpers therefore depend on that call running first, and concurrent calls on one instance would
 * overwrite each other's fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class BestellArtikelImplementation : ImplementationenBasis<BestellArtikel, IBestellArtikelMapper>,
        IBestellArtikelService
    {
        private readonly IBestellSortimenteService _SortimenteService;
        private readonly IOptiService _OptiService;
        private readonly IBestellArtikelGroessenAuffueller _GroessenAuffueller;
        private readonly IBestellArtikelSortimentsGruppierer _SortimentsGruppierer;
        private readonly IBestellArtikelPreise _ArtikelPreise;
        /// <summary>
        /// These three fields are set anew on each HoleAlleFuerParameter call.
        /// </summary>
        private ServerParameter _ServerParameter;
        private BestellParameter _BestellParameter;
        private IWinWaResourcenManager _ResourcenManager;


        /// <summary>
        /// Default constructor that wires in the concrete mapper, services and helpers.
        /// </summary>
        public BestellArtikelImplementation()
            :
            this(
                new BestellArtikelMapper(), new BestellSortimenteImplementation(), new OptiImplementation(),
                new BestellArtikelGroessenAuffueller(), new BestellArtikelSortimentsGruppierer(),
                new BestellArtikelPreise())
        {
        }

        public BestellArtikelImplementation(IBestellArtikelMapper mapper, IBestellSortimenteService sortimenteService,
            IOptiService optiService, IBestellArtikelGroessenAuffueller groessenAuffueller,
            IBestellArtikelSortimentsGruppierer sortimentsGruppierer, IBestellArtikelPreise artikelPreise)
            : base(mapper)
        {
            _SortimenteService = sortimenteService;
            _OptiService = optiService;
            _GroessenAuffueller = groessenAuffueller;
            _SortimentsGruppierer = sortimentsGruppierer;
            _ArtikelPreise = artikelPreise;
        }

        /// <summary>
        /// Same as the previous constructor, but also passes a session factory to the base class.
        /// </summary>
        public BestellArtikelImplementation(IBestellArtikelMapper mapper, IBestellSortimenteService sortimenteService,
            IDbSessionFactory sessionFactory, IOptiService optiService, IBestellArtikelGroessenAuffueller groessenAuffueller,
            IBestellArtikelSortimentsGruppierer sortimentsGruppierer, IBestellArtikelPreise artikelPreise)
            : base(mapper, sessionFactory)
        {
            _SortimenteService = sortimenteService;
            _OptiService = optiService;
            _GroessenAuffueller = groessenAuffueller;
            _SortimentsGruppierer = sortimentsGruppierer;
            _ArtikelPreise = artikelPreise;
        }

        public ObservableCollection<BestellArtikel> HoleAlleFuerParameter(ServerParameter serverParameter,
            BestellParameter bestellParameter, int keyFili)
        {
            _ServerParameter = serverParameter;
            _BestellParameter = bestellParameter;
            // The resource manager must exist before _ErstellBemerkung reads the "Sortiment" text
            // from it.
            _ErstelleResourceManager();

            ObservableCollection<BestellArtikel> artikelListe = _HoleArtikel(keyFili);
            ObservableCollection<BestellSortimente> sortimente = _HoleSortimente(keyFili);
            string artNrAufbau = _HoleArtNrAufbau();
            var artikelMitSortimenten = new ObservableCollection<BestellArtikel>();
            short pos = 0;

            foreach (BestellArtikel artikel in artikelListe)
            {
                // With IposSelviro set, positions count every loaded article, including ones
                // dropped later. For example, if the second of three articles has quantity zero,
                // the letter shows positions 1 and 3. Otherwise the line number from Bpar is used.
                if (_ServerParameter.IposSelviro)
                {
                    pos++;
                }
                else
                {
                    pos = (short)artikel.Bpar.bpar_lfd_nr;
                }
                _SetzeArtikelZusammen(bestellParameter, artikel, sortimente, artNrAufbau, artikelMitSortimenten, pos);
            }

            return artikelMitSortimenten;
        }

        /// <summary>
        /// The order of steps matters. Gaps are filled first so that new entries are sorted and
        /// grouped too. The grouper replaces the article's Sortimente with the sorted list, and
        /// prices and totals read that list.
        /// </summary>
        private void _SetzeArtikelZusammen(BestellParameter bestellParameter, BestellArtikel bestellArtikel,
            ObservableCollection<BestellSortimente> sortimente, string artNrAufbau, ObservableCollection<BestellArtikel> artikelliste, short pos)
        {
            List<BestellSortimente> sortimenteGefiltert = _FiltereSortimente(bestellArtikel, sortimente);

            // An article without any matching assortment rows is skipped and gets no position row.
            if (!sortimenteGefiltert.Any())
            {
                return;
            }

            _GroessenAuffueller.SortimenteAuffuellen(bestellArtikel, sortimenteGefiltert, bestellParameter);
            BestellArtikel bestellArtikel1 = _SortimentsGruppierer.SortiereListeNachPosRefUndErmittleGruppenNr(
                sortimenteGefiltert, bestellArtikel, _BestellParameter);
            _ArtikelPreise.ErmittlePreisspruenge(bestellArtikel1);
            _ArtikelPreise.BildeSummen(bestellArtikel1);

            // An article is dropped when the totals just formed give a quantity of zero.
            if (bestellArtikel1.Menge == 0)
                return;

            _ErstellReportdaten(artNrAufbau, bestellArtikel1, pos);

            artikelliste.Add(bestellArtikel1);
        }

        /// <summary>
        /// Group flags read the Gruppe values set by the grouper, so this runs only after grouping.
        /// </summary>
        private void _ErstellReportdaten(string artNrAufbau, BestellArtikel artikelMitSortiment, short pos)
        {
            _AnzuzeigendeGruppenErmitteln(artikelMitSortiment);
            _SetzeSprache(artikelMitSortiment);
            _ErstellBemerkung(artikelMitSortiment);
            artikelMitSortiment.ArtNrFormatString = artNrAufbau;
            artikelMitSortiment.Position = pos;
            _SummenZeileAnzeigenSetzen(artikelMitSortiment);
        }

        private void _ErstelleResourceManager()
        {
            _ResourcenManager = WinWaResourcenManager.ErstelleResourcenManager(_ServerParameter.Sprache);
        }

        /// <summary>
        /// Bemerkung is reset to empty first and stays empty when SortimentsBez is blank. For
        /// example, SortimentsMenge 3 and SortimentsBez "ABC" give "3 * " followed by the localized
        /// "Sortiment" text and " ABC".
        /// </summary>
        private void _ErstellBemerkung(BestellArtikel bestellArtikel)
        {
            bestellArtikel.Bemerkung = string.Empty;
            string bemerkung = bestellArtikel.SortimentsBez;

            if (string.IsNullOrWhiteSpace(bemerkung))
            {
                return;
            }

            bestellArtikel.Bemerkung = string.Format("{0} * {1} {2}", bestellArtikel.SortimentsMenge,
                _ResourcenManager["Sortiment"], bemerkung);
        }

        /// <summary>
        /// Reads option 189 as the article number format string, with an empty string as the
        /// default.
        /// </summary>
        private string _HoleArtNrAufbau()
        {
            string artNrAufbau = _OptiService.HoleStringWertMitDefault(_ServerParameter, 189, string.Empty);

            return artNrAufbau;
        }

        private ObservableCollection<BestellSortimente> _HoleSortimente(int keyFili)
        {
            ObservableCollection<BestellSortimente> sortimente = _SortimenteService.HoleAlleFuerParameter(_ServerParameter,
                _BestellParameter, keyFili);

            return sortimente;
        }

        private ObservableCollection<BestellArtikel> _HoleArtikel(int keyFili)
        {
            ObservableCollection<BestellArtikel> artikelListe = Mapper.HoleAlleFuerParameter(_ServerParameter,
                _BestellParameter, keyFili);

            return artikelListe;
        }

        private void _SetzeSprache(BestellArtikel bestellArtikel)
        {
            bestellArtikel.Sprache = _ServerParameter.Sprache;

            foreach (BestellSortimente bestellSortimente in bestellArtikel.Sortimente)
            {
                bestellSortimente.Sprache = _ServerParameter.Sprache;
            }
        }

        /// <summary>
        /// The Position and Keine modes match on order number, line number, KeyAgru and KeyAaus.
        /// Every other mode additionally requires the row's KeyFili to equal the article's.
        /// </summary>
        private List<BestellSortimente> _FiltereSortimente(BestellArtikel bestellArtikel, IEnumerable<BestellSortimente> sortimente)
        {
            if (_BestellParameter.Gruppierung == BestellBriefGruppierung.Position)
            {
                return
                    sortimente.Where(
                        x =>
                            x.BestellNr == bestellArtikel.BestellNr && x.Position == bestellArtikel.LfdNr &&
                            x.KeyAgru == bestellArtikel.KeyAgru && x.KeyAaus == bestellArtikel.KeyAaus).ToList();
            }
            if (_BestellParameter.Gruppierung != BestellBriefGruppierung.Keine)
            {
                return
                    sortimente.Where(
                        x =>
                            x.KeyFili == bestellArtikel.KeyFili && x.BestellNr == bestellArtikel.BestellNr &&
                            x.Position == bestellArtikel.LfdNr && x.KeyAgru == bestellArtikel.KeyAgru &&
                            x.KeyAaus == bestellArtikel.KeyAaus).ToList();
            }
            return
                sortimente.Where(
                    x =>
                        x.BestellNr == bestellArtikel.BestellNr && x.Position == bestellArtikel.LfdNr &&
                        x.KeyAgru == bestellArtikel.KeyAgru && x.KeyAaus == bestellArtikel.KeyAaus).ToList();
        }

        /// <summary>
        /// Gruppe is the index of a block of 13 size positions, so group 0 is always shown. Groups
        /// 1 to 3 switch on the flags for display groups 2 to 4, and higher numbers set no flag.
        /// </summary>
        private static void _AnzuzeigendeGruppenErmitteln(BestellArtikel bestellArtikel)
        {
            IEnumerable<int> gruppenNrListe =
                bestellArtikel.Sortimente.Select(y => y.Gruppe).Distinct();

            foreach (int gruppenNr in gruppenNrListe)
            {
                if (gruppenNr == 1)
                {
                    bestellArtikel.Gruppe2Anzeigen = true;
                }
                if (gruppenNr == 2)
                {
                    bestellArtikel.Gruppe3Anzeigen = true;
                }
                if (gruppenNr == 3)
                {
                    bestellArtikel.Gruppe4Anzeigen = true;
                }
            }
        }

        /// <summary>
        /// The summary row is shown only when the rows span more than one distinct fili_fili value.
        /// The same flag is copied to every row.
        /// </summary>
        private void _SummenZeileAnzeigenSetzen(BestellArtikel bestellArtikel)
        {
            List<decimal> lieferantnummerListe =
                bestellArtikel.Sortimente.Select(y => y.Fili.fili_fili).Distinct().ToList();
            bestellArtikel.SummeAnzeigen = lieferantnummerListe.Count > 1;

            foreach (BestellSortimente sortiment in bestellArtikel.Sortimente)
            {
                sortiment.SummeAnzeigen = bestellArtikel.SummeAnzeigen;
            }
        }

        /// <summary>
        /// Only the mapper, the assortment service and the option service receive the database
        /// access here; the other helpers are not initialized.
        /// </summary>
        public override void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            Mapper.InitialisiereMapper(dbZugriff);

            if (_SortimenteService != null)
            {
                _SortimenteService.InitialisiereImplementation(dbZugriff);
            }
            if (_OptiService != null)
            {
                _OptiService.InitialisiereImplementation(dbZugriff);
            }
        }
    }
}
