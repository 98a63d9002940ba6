/*
 * Builds print jobs for a collective print run from a filter set. ErstelleDruckjobs copies the
 * request into instance fields and then takes one of two paths. The article path is used when the
 * filter finder reports filtering by Merkmale or BestellNr; the order path is used otherwise. Each
 * path loads SammeldruckArtikel rows through its own mapper and stops with an error above 10,000
 * rows. Otherwise it turns the rows into BuchungDruck entries for IDruckjobErzeuger. Because all
 * request state lives in fields, concurrent calls on one instance would overwrite each other's
 * data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using Implementationen.Interfaces;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace Implementationen
{
    public class SammeldruckImplementation
        : ImplementationenBasis<Sammeldruck, ISammeldruckMapper>, ISammeldruckService
    {
        /// <summary>
        /// Passed unchanged as the print type to every DruckjobErzeuger call in this class.
        /// </summary>
        private const int _DruckTyp = 5;
        /// <summary>
        /// Upper bound for loaded rows: 10,000 rows still pass, 10,001 abort with an error.
        /// </summary>
        private const int _ErgebnisLimit = 10000;
        private readonly IVerwendeterFilterErmittler _VerwendeterFilterErmittler;
        private readonly ISammeldruckArtikelMapper _SammeldruckArtikelMapper;
        private readonly ISammeldruckAuftragMapper _SammeldruckAuftragMapper;
        /// <summary>
        /// Rows from the most recent mapper query, read later by the limit check, the list builders
        /// and the position calculation.
        /// </summary>
        private ObservableCollection<SammeldruckArtikel> _SammelDruckArtikel;
        private readonly IDruckjobErzeuger _DruckjobErzeuger;
        private List<Filterkriterium> _Filter;
        private ServerParameter _Parameter;
        /// <summary>
        /// 0 = neither flag, 1 = Dispo only, 2 = Bestand only, 3 = both. It is computed only on the
        /// article path.
        /// </summary>
        private int _BestandsArt;
        private bool _KarteikartenDruck;
        private bool _EtikettenDruck;
        private bool _Bestand;
        private bool _Dispo;
        private string _EtikettenTyp;

        public SammeldruckImplementation()
            : this(new SammeldruckMapper(), new SammeldruckArtikelMapper(), new SammeldruckAuftragMapper(), new VerwendeterFilterErmittler(), new DruckjobErzeuger())
        {
        }

        /// <summary>
        /// Konstruktor mit Uebergabe des zu verwendenden Mappers für Testzwecke.
        /// </summary>
        /// <param name="mapper">zu verwendender Mapper</param>
        /// <param name="sammeldruckArtikelMapper">zu verwendender Sammeldruck-Artikel-Mapper</param>
        /// <param name="sammeldruckAuftragMapper">zu verwendender Sammeldruck-Auftrag-Mapper</param>
        /// <param name="verwendeterFilterErmittler">zu verwendender VerwendeterFilterErmittler</param>
        /// <param name="druckjobErzeuger">zu verwendender DruckJob-Erzeuger</param>
        public SammeldruckImplementation(ISammeldruckMapper mapper, ISammeldruckArtikelMapper sammeldruckArtikelMapper, ISammeldruckAuftragMapper sammeldruckAuftragMapper, IVerwendeterFilterErmittler verwendeterFilterErmittler, IDruckjobErzeuger druckjobErzeuger)
            : base(mapper)
        {
            _SammeldruckArtikelMapper = sammeldruckArtikelMapper;
            _SammeldruckAuftragMapper = sammeldruckAuftragMapper;
            _VerwendeterFilterErmittler = verwendeterFilterErmittler;
            _DruckjobErzeuger = druckjobErzeuger;
        }  

        /// <summary>
        /// Konstruktor mit Übergabe eines bereits initialisierten Mappers
        /// in Verbindung mit einer Session Factory für ThreadSave Atomic Transactions.
        /// </summary>
        /// <param name="mapper">bereits initialisierter Mapper</param>
        /// <param name="sessionFactory">ThreadSave Session Factory für AtomicTransactions</param>
        public SammeldruckImplementation(ISammeldruckMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
            // Unlike the test constructor, this one creates the default collaborators itself.
            _SammeldruckArtikelMapper = new SammeldruckArtikelMapper();
            _SammeldruckAuftragMapper = new SammeldruckAuftragMapper();
            _VerwendeterFilterErmittler = new VerwendeterFilterErmittler();
            _DruckjobErzeuger = new DruckjobErzeuger();
        }

        /// <summary>
        /// Die übergebene DB-Zugriff weitergeben an die Mapper.
        /// </summary>
        /// <param name="dbZugriff">der zu verwendende DB-Zugriff</param>
        public void Intialisiere(IDbZugriff dbZugriff)
        {
            _SammeldruckArtikelMapper.InitialisiereMapper(dbZugriff);
            _DruckjobErzeuger.Initialisiere(dbZugriff);
        }  
   

        /// <summary>
        /// Diese Operation erstellt die Druckjobs für diverse Druckarten zu Sammeldruck
        /// </summary>
        /// <param name="serverParameter">Sammelt festgelegten Server-Parameter</param>
        /// <param name="sammeldruckParameter">SammeldruckParameter-Objekt, das die vom Benutzer eingegebenen Parametern  für Sammeldruck enthält</param>
        /// <returns>FehlerObjekt</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt ErstelleDruckjobs(ServerParameter serverParameter, Sammeldruck sammeldruckParameter)
        {
            // Must run first, because every helper below reads the fields rather than parameters.
            _UebernehmeParameter(serverParameter, sammeldruckParameter);

            // A null or empty filter returns an error-free FehlerObjekt without querying, so no
            // jobs are created.
            if (_Filter == null || !_Filter.Any())
            {
                return new FehlerObjekt();
            }

            return _VerwendeterFilterErmittler.WurdeNachMerkmaleOderBestellNrGefiltert(_Filter)
                ? _ErzeugeDruckJobsFuerArtikel()
                : _ErzeugeDruckjobsFuerAuftraege();
        }

        private void _UebernehmeParameter(ServerParameter serverParameter, Sammeldruck sammeldruckParameter)
        {
            _Parameter = serverParameter;
            _Dispo = sammeldruckParameter.Dispo;
            _Bestand = sammeldruckParameter.Bestand;
            _Filter = sammeldruckParameter.Filter;
            _EtikettenDruck = sammeldruckParameter.Etiketten;
            _KarteikartenDruck = sammeldruckParameter.Karteikarte;
            _EtikettenTyp = sammeldruckParameter.EtikettenTyp?.EtikettentypBezeichnung;
            // The flag is set on the shared job creator and applies to every job it produces for
            // this request.
            _DruckjobErzeuger.NeueDruckJobsErstellen = sammeldruckParameter.NeueDruckjobs;
        }

        private FehlerObjekt _ErzeugeDruckJobsFuerArtikel()
        {
            // The stock kind must be known before the filter is extended, since the extra
            // criterion depends on it.
            _ErmittleBestandsArt();
            // The criterion is appended to the list object taken from the request, so the caller's
            // Filter list grows by one entry per call.
            _Filter.Add(_ErweitereFilterkriterien());
            _SammelDruckArtikel = _SammeldruckArtikelMapper.HoleAlleFuerArtikelFilter(_Parameter, _Filter);

            // The row limit is checked before any job is created, so an oversized result produces
            // no jobs at all.
            var ret = _PruefeAnzahlDatenSaetze();

            if (ret.HatFehler())
            {
                return ret;
            }

            // Label jobs need at least one of Dispo or Bestand. With both off, only card jobs can
            // be created.
            if (_EtikettenDruckUndBestandsArtNichtNull())
            {
                ret.AddRange(_EtikettenDruckJobs());
            }

            if (_KarteikartenDruck)
            {
                // Label and card results are merged into the same FehlerObjekt, so errors from
                // both are returned together.
                ret.AddRange(_KarteikartenDruckJobs());
            }

            return ret;
        }

        private void _ErmittleBestandsArt()
        {
            _BestandsArt = 0;

            if (_Dispo)
            {
                _BestandsArt = 1;
            }

            if (_Bestand)
            {
                _BestandsArt = 2;
            }

            // This last check overrides the value 2 set just before. Example: Dispo and Bestand
            // both true gives 1, then 2, then 3.
            if (_Dispo && _Bestand)
            {
                _BestandsArt = 3;
            }
        }

        private Filterkriterium _ErweitereFilterkriterien()
        {
            // Kinds 0 and 3 both fall through to the combined criterion below. With neither flag
            // set, the query therefore still requires one of the two fields.
            if (_BestandsArt.Equals(1))
            {
                return _FilterkriteriumFuer(Filtertyp.Und, "abes_m_dispo");
            }

            if (_BestandsArt.Equals(2))
            {
                return _FilterkriteriumFuer(Filtertyp.Und, "abes_m_bestand");
            }

            // An Und group holding two Oder criteria keeps rows where abes_m_bestand > 0 or
            // abes_m_dispo > 0.
            return new Filterkriterium
            {
                Filtertyp = Filtertyp.Und,
                FilterListe = new List<Filterkriterium>
                {
                    _FilterkriteriumFuer(Filtertyp.Oder, "abes_m_bestand"),
                    _FilterkriteriumFuer(Filtertyp.Oder, "abes_m_dispo")

                }
            };
        }

        private bool _EtikettenDruckUndBestandsArtNichtNull()
        {
            return _EtikettenDruck && _BestandsArt != 0;
        }

        private Filterkriterium _FilterkriteriumFuer(Filtertyp filtertyp, string tabellenFeld)
        {
            // Each criterion tests the given field with GroesserAls against 0.
            return Filterkriterium.FilterkriteriumFuer(filtertyp, Operator.GroesserAls, tabellenFeld, 0);
        }

        private FehlerObjekt _EtikettenDruckJobs()
        {
            List<IBuchung> liste = _ErzeugeBuchungDruckListe();

            return _DruckjobErzeuger.ErzeugeEtikettenDruckJobsFuerBestand(liste, _BestandsArt, _DruckTyp, _EtikettenTyp);
        }

        private FehlerObjekt _KarteikartenDruckJobs()
        {
            List<IBuchung> liste = _ErzeugeBuchungDruckListe();

            // Card jobs are created without a label type.
            return _DruckjobErzeuger.Erzeuge(liste, _DruckTyp, null);
        }

        private List<IBuchung> _ErzeugeBuchungDruckListe()
        {
            // One entry per loaded row with no positions, the card flag set and the label flag
            // cleared. The same shape is used for both label and card jobs on the article path.
            return _SammelDruckArtikel.Select(artikel => new BuchungDruck
            {
                Parameter = _Parameter,
                KeyAgru = artikel.KeyAgru,
                KeyAaus = artikel.KeyAaus,
                DruckeEtikett = false,
                DruckeKarteiKarte = true,
                DruckeLieferschein = false,
                Positionen = new List<BuchungDruckPosition>()
            }).Cast<IBuchung>().ToList();
        }

        private FehlerObjekt _ErzeugeDruckjobsFuerAuftraege()
        {
            _SammelDruckArtikel = _SammeldruckAuftragMapper.HoleAlleFuerAuftragsfilter(_Parameter, _Filter);

            var ret = _PruefeAnzahlDatenSaetze();

            if (ret.HatFehler())
            {
                return ret;
            }

            // Groups the order rows by article key so each article gets a single entry. Example:
            // three rows, two with the same KeyAgru and KeyAaus, yield two entries. The query is
            // evaluated lazily in the loop below.
            var artikel = _SammelDruckArtikel.GroupBy(x => new { x.KeyAgru, x.KeyAaus })
                                             .Select(y => new ArtikelKeys
                                             {
                                                 KeyAgru = y.Key.KeyAgru,
                                                 KeyAaus = y.Key.KeyAaus
                                             });

            var liste = new List<IBuchung>();

            foreach (var art in artikel)
            {
                _ErzeugeBuchungDruckListe(art, liste);
            }

            // All articles go to the creator in one call with the label type, and the entries
            // carry both print flags.
            return _DruckjobErzeuger.Erzeuge(liste, _DruckTyp, _EtikettenTyp);
        }

        private FehlerObjekt _PruefeAnzahlDatenSaetze()
        {
            if (_SammelDruckArtikel.Count() > _ErgebnisLimit)
            {
                // The warning is logged, and the returned FehlerObjekt carries the error that
                // stops the caller.
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warn, "Mehr als 10.000 Datensätze wurden für den Sammeldruck zurückgegeben.", _Parameter.UserId, "IPOS", null);
                return new FehlerObjekt("Zu viele Datensätze.");
            }

            return new FehlerObjekt();
        }

        private void _ErzeugeBuchungDruckListe(ArtikelKeys artikel, List<IBuchung> liste)
        {
            // Positions are looked up only for label printing. Otherwise the entry gets an empty
            // list through the null fallback below.
            IList<BuchungDruckPosition> positionen = null;

            if (_EtikettenDruck)
            {
                positionen = _ErmittlePositionen(artikel.KeyAgru, artikel.KeyAaus);
            }

            liste.Add(new BuchungDruck
            {
                Parameter = _Parameter,
                KeyAgru = artikel.KeyAgru,
                KeyAaus = artikel.KeyAaus,
                DruckeEtikett = _EtikettenDruck,
                DruckeKarteiKarte = _KarteikartenDruck,
                DruckeLieferschein = false,
                Positionen = positionen ?? new List<BuchungDruckPosition>()
            });
        }

        private IList<BuchungDruckPosition> _ErmittlePositionen(int keyAgru, byte keyAaus)
        {
            var positionsliste = new List<BuchungDruckPosition>();
            // Selects the rows of one article and groups them per branch and position reference,
            // giving one candidate position per group.
            var artikel = _SammelDruckArtikel.Where(x => x.KeyAgru == keyAgru && x.KeyAaus == keyAaus);

            var gruppiert = artikel.GroupBy(x => new { x.KeyFili, x.PosRef });

            // If both Dispo and Bestand are set, each group produces two positions: a dispo
            // quantity here and a stock quantity below.
            if (_Dispo)
            {
                positionsliste.AddRange(gruppiert.Select(x => new BuchungDruckPosition
                {
                    KeyFili = x.Key.KeyFili,
                    PosRef = x.Key.PosRef,
                    Menge = x.Max(_ErmittleOffeneDispos())
                }));
            }

            if (_Bestand)
            {
                positionsliste.AddRange(gruppiert.Select(x => new BuchungDruckPosition
                {
                    KeyFili = x.Key.KeyFili,
                    PosRef = x.Key.PosRef,
                    Menge = x.Sum(s => s.WpagMenge)
                }));
            }

            return positionsliste;
        }

        /// <summary>
        /// Ermittelt den für den Druck zu verwendenden Restwert einer Position.
        /// </summary>
        /// <returns>ein Func zum Ermitteln des verfügbaren Dispo-Wertes</returns>
        private static Func<SammeldruckArtikel, decimal> _ErmittleOffeneDispos()
        {
            return s =>
            {
                var nochOffen = s.BpagMenge - s.BpagEingMenge;

                // Over-delivered positions count as 0, so a negative remainder never reduces a
                // group's maximum below zero.
                return nochOffen < 0 ? 0 : nochOffen;
            };
        }
    }
}
