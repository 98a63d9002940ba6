/*
 * Gathers everything an order letter needs and turns it into BestellBrief objects in a single call
 * to HoleAlleFuerParameter. That method validates the parameters and builds the comma list of
 * order numbers. It then reads option values and loads the client, user, headers, branches,
 * supplier customer numbers and articles into protected fields. Next it has the letter builder
 * create the letters, and when letters are printed it marks the orders as ordered with a print
 * date. The fields pass state from step to step, so the steps depend on their order, and each call
 * overwrites them. The caller's BestellParameter object is also changed along the way.
 */
namespace Implementationen
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using ElvoNex.Datenzugriff;

    using ElvoNex.Tools;

    using GlobaleDefinitionen;
    using GlobaleDefinitionen.Extensions;
    using System.Collections.ObjectModel;
    using System.Text;
    using ElvoNex.Implementationen.Buchungen;
    using System.IO;

    public class BestellBriefImplementation : ImplementationenBasis<BestellBrief, IBestellBriefMapper>,
                                              IBestellBriefService
    {
        /// <summary>
        /// Receives all loaded data in _ErstelleBriefdaten and builds each individual letter.
        /// </summary>
        private readonly IBestellBriefErstellerBasis _BestellBriefErsteller;

        private readonly IBestellKopfService _KopfService;
        private readonly IBestellArtikelService _ArtikelService;
        private readonly IBestellMandantService _MandantService;
        private readonly IBestellFilialeService _FilialenService;
        private readonly IBenuService _BenuService;
        private readonly IBkopService _BkopService;
        private readonly IOptiService _OptiService;
        private readonly ILfknService _LfknService;
        private readonly IBpagService _BpagService;
        private readonly IImageHelper _ImageHelper;

        /// <summary>
        /// Takes every collaborator from the caller, including the Lfkn and Bpag services.
        /// </summary>
        public BestellBriefImplementation(IBestellBriefMapper mapper,
                                          IBestellKopfService kopfService,
                                          IBestellArtikelService artikelService,
                                          IBestellMandantService mandantService,
                                          IBestellFilialeService filialenService,
                                          IOptiService optiService,
                                          IBkopService bkopService,
                                          IBenuService benuService,
                                          IBestellBriefErstellerBasis bestellBriefErsteller,
                                          IImageHelper imageHelper,
                                          ILfknService lfknService,
                                          IBpagService bpagService)
        : base(mapper)
        {
            this._KopfService = kopfService;
            this._ArtikelService = artikelService;
            this._MandantService = mandantService;
            this._FilialenService = filialenService;
            this._OptiService = optiService;
            this._BkopService = bkopService;
            this._BenuService = benuService;
            this._BestellBriefErsteller = bestellBriefErsteller;
            this._ImageHelper = imageHelper;
            this._LfknService = lfknService;
            this._BpagService = bpagService;
        }

        /// <summary>
        /// Passes the session factory to the base class. The Lfkn and Bpag services are created
        /// here instead of being injected.
        /// </summary>
        public BestellBriefImplementation(IBestellBriefMapper mapper,
                                          IBestellKopfService kopfService,
                                          IBestellArtikelService artikelService,
                                          IBestellMandantService mandantService,
                                          IBestellFilialeService filialenService,
                                          IOptiService optiService,
                                          IDbSessionFactory sessionFactory,
                                          IBkopService bkopService,
                                          IBenuService benuService,
                                          IBestellBriefErstellerBasis bestellBriefErsteller,
                                          IImageHelper imageHelper)
        : base(mapper, sessionFactory)
        {
            this._KopfService = kopfService;
            this._ArtikelService = artikelService;
            this._MandantService = mandantService;
            this._FilialenService = filialenService;
            this._OptiService = optiService;
            this._BkopService = bkopService;
            this._BenuService = benuService;
            this._BestellBriefErsteller = bestellBriefErsteller;
            this._ImageHelper = imageHelper;
            this._LfknService = new LfknImplementation();
            this._BpagService = new BpagImplementation();
        }

        protected ServerParameter _ServerParameter;
        protected BestellParameter _BestellParameter;
        protected ObservableCollection<BestellKopf> _Koepfe;
        protected BestellMandant _Mandant;
        protected ObservableCollection<BestellArtikel> _Artikel;
        protected ObservableCollection<BestellFiliale> _Filialen;
        protected ObservableCollection<Lfkn> _FilialKundennummern;
        protected string _ReportPfad;
        protected string _Benutzer;

        /// <summary>
        /// Wires concrete implementations for every service and mapper.
        /// </summary>
        public BestellBriefImplementation() : this(new BestellBriefMapper(), new BestellKopfImplementation(), new BestellArtikelImplementation(), new BestellMandantImplementation(), new BestellFilialeImplementation(), new OptiImplementation(), new BkopImplementation(), new BenuImplementation(), new BestellBriefErstellerBasis(), new GlobaleDefinitionen.ImageHelper(), new LfknImplementation(), new BpagImplementation())
        {

        }
        /// <summary>
        /// Hands dbZugriff to the base class and to the Kopf, Artikel, Mandant, Filialen, Opti,
        /// Benu and Lfkn services, skipping any that are null. The Bkop and Bpag services and the
        /// letter builder get nothing here.
        /// </summary>
        public override void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            base.InitialisiereImplementation(dbZugriff);
            if (this._KopfService != null)
            {
                this._KopfService.InitialisiereImplementation(dbZugriff);
            }
            if (this._ArtikelService != null)
            {
                this._ArtikelService.InitialisiereImplementation(dbZugriff);
            }
            if (this._MandantService != null)
            {
                this._MandantService.InitialisiereImplementation(dbZugriff);
            }
            if (this._FilialenService != null)
            {
                this._FilialenService.InitialisiereImplementation(dbZugriff);
            }
            if (this._OptiService != null)
            {
                this._OptiService.InitialisiereImplementation(dbZugriff);
            }
            if (this._BenuService != null)
            {
                this._BenuService.InitialisiereImplementation(dbZugriff);
            }
            if (this._LfknService != null)
            {
                this._LfknService.InitialisiereImplementation(dbZugriff);
            }
        }

        public ObservableCollection<BestellBrief> HoleAlleFuerParameter(ServerParameter serverParameter, BestellParameter bestellParameter)
        {
            // Besides validating, this stores both parameters in fields that every later step
            // reads.
            this._PruefeParameter(serverParameter, bestellParameter);
            // The comma list is needed by the header filter in _HoleKoepfe.
            this._ErstelleBestellNrListeFuerFilter();
            // Sets the report path before the builder receives it in _ErstelleBriefdaten.
            _ErmittleOptionsWerte();
            this._HoleMandanten();
            this._HoleBenutzer();
            // Headers must be loaded before the supplier customer numbers, because that filter is
            // built from the headers' supplier keys.
            this._HoleKoepfe();
            this._HoleFilialen();
            this._HoleFilialkundennrFuerDieLieferanten();
            // Needs the branches in branch-separated mode. It may also switch the grouping or
            // clear BestellbriefMitFilialadressen before the letters are built.
            this._HoleFilialAbhaengigeDaten();
            // When branches, client, headers or articles are missing, the result is an empty
            // collection and no status is set.
            ObservableCollection<BestellBrief> briefdaten = this._SindDieNotwendigenDatenvorhanden()
                                                              ? this._ErstelleBriefdaten()
                                                              : new ObservableCollection<BestellBrief>();
            this._SetzeStatusAufBestelltUndDruckDatum(briefdaten);
            return briefdaten;

        }

        /// <summary>
        /// Reads option 113 into the parameter object as the sort order, and option 5003 as the
        /// template base path. The report path is that base plus "Reports", so an empty option
        /// gives just "Reports".
        /// </summary>
        protected void _ErmittleOptionsWerte()
        {
            _BestellParameter.Sortierung = _OptiService.HoleStringWertMitDefault(_ServerParameter, 113, string.Empty);
            var reportPfad = _OptiService.HoleStringWertMitDefault(_ServerParameter, 5003, string.Empty); // Pfad für die .trdx-Templates ist in Opti 5003 hinterlegt
            _ReportPfad = Path.Combine(reportPfad, "Reports");
        }

        /// <summary>
        /// Acts only when there are letters and DruckBestellBrief is set. It then sends the order
        /// numbers of all letters to the Bkop service in one call; in branch-separated mode an
        /// order number appears once per branch letter.
        /// </summary>
        private void _SetzeStatusAufBestelltUndDruckDatum(IEnumerable<BestellBrief> briefdaten)
        {
            if (!briefdaten.Any() || !this._BestellParameter.DruckBestellBrief) return;
            this._BkopService.SetzeStatusAufBestelltUndDruckDatum(this._ServerParameter, briefdaten.Select(x => x.BestellNr).ToList());
        }

        protected bool _SindDieNotwendigenDatenvorhanden()
        {
            return this._Filialen != null && this._Filialen.Any() && this._Mandant != null
                && this._Koepfe != null && this._Koepfe.Any() && this._Artikel != null && this._Artikel.Any();
        }

        /// <summary>
        /// Hands all loaded data to the builder first. Unless the grouping is FilialweiseGetrennt,
        /// a single pass with branch key 0 is made. Otherwise there is one pass per branch in list
        /// order, and each non-empty result is appended, so 2 branches and 3 order numbers give at
        /// most 6 letters.
        /// </summary>
        protected ObservableCollection<BestellBrief> _ErstelleBriefdaten()
        {
            this._BestellBriefErsteller.Initialisiere(this._ServerParameter,
                                                      this._BestellParameter,
                                                      this._Mandant,
                                                      this._Artikel,
                                                      this._Filialen,
                                                      this._FilialKundennummern,
                                                      this._Benutzer,
                                                      this._ReportPfad);
            // Key 0 pairs with the articles loaded through _HoleArtikel(0) in
            // _HoleFilialAbhaengigeDaten.
            if (this._BestellParameter.Gruppierung != BestellBriefGruppierung.FilialweiseGetrennt)
                return this._ErstelleBriefdatenFuer(0);

            ObservableCollection<BestellBrief> briefdaten = new ObservableCollection<BestellBrief>();
            foreach (var filiale in this._Filialen)
            {
                ObservableCollection<BestellBrief> brief = this._ErstelleBriefdatenFuer(filiale.KeyFili);
                if (brief != null && brief.Any())
                    briefdaten.AddRange(brief);
            }
            return briefdaten;
        }

        /// <summary>
        /// Builds one letter per order number that has a header, following the order of BestellNr.
        /// Letters with a total quantity of 0 or less are dropped, so an order without articles for
        /// this branch yields no letter.
        /// </summary>
        protected ObservableCollection<BestellBrief> _ErstelleBriefdatenFuer(int keyFili)
        {
            ObservableCollection<BestellBrief> briefdaten = new ObservableCollection<BestellBrief>();
            foreach (var bestellNr in this._BestellParameter.BestellNr)
            {
                BestellKopf kopf = this._Koepfe.FirstOrDefault(x => x.BestellNr == bestellNr);
                if (kopf != null)
                {
                    BestellBrief brief = this._BestellBriefErsteller.ErstelleBrief(keyFili, kopf, bestellNr);
                    if (brief != null && brief.GesamtMenge > 0)
                        briefdaten.Add(brief);
                }
            }
            return briefdaten;
        }

        /// <summary>
        /// Looks up the user whose benu_domainlogin equals the server parameter's UserId and keeps
        /// that user's benu_login. With no match, the user stays empty.
        /// </summary>
        protected void _HoleBenutzer()
        {
            this._Benutzer = string.Empty;
            var filterBenutzer = this._ErstelleBenutzer();
            var benutzer = _BenuService.HoleAlleFuerFilter(_ServerParameter, filterBenutzer).FirstOrDefault();
            if (benutzer != null)
                this._Benutzer = benutzer.benu_login;
        }

        private List<Filterkriterium> _ErstelleBenutzer()
        {
            List<Filterkriterium> filterliste = new List<Filterkriterium>{
                new Filterkriterium
                {
                    Tabellenfeld = "benu_domainlogin",
                    Filtertyp = Filtertyp.Und,
                    Operator = Operator.Gleich,
                    Wert = this._ServerParameter.UserId
                }
            };
            return filterliste;
        }

        /// <summary>
        /// Rebuilds the article list from scratch. Outside branch-separated mode, only the first
        /// order number decides. If branch addresses are off, the count is null, or more than one
        /// branch is involved, the option is cleared and articles for key 0 are loaded. With a
        /// count of 0 or 1, the grouping switches to FilialweiseGetrennt and the articles for
        /// bpag_key_fili are loaded.
        /// </summary>
        protected void _HoleFilialAbhaengigeDaten()
        {
            this._Artikel = new ObservableCollection<BestellArtikel>();
            if (this._BestellParameter.Gruppierung != BestellBriefGruppierung.FilialweiseGetrennt)
            {
                var anzahlFilialen = this._BpagService.ErmittleAnzahlDerFilialenImAuftrag(this._ServerParameter, this._BestellParameter.BestellNr.First());
                if (!this._BestellParameter.BestellbriefMitFilialadressen || anzahlFilialen == null || anzahlFilialen.AnzahlDerFilialenImAuftrag > 1)
                {
                    this._BestellParameter.BestellbriefMitFilialadressen = false;
                    this._HoleArtikel(0);
                }
                else
                {
                    // Because of this switch, _ErstelleBriefdaten builds per-branch letters and
                    // _ErmittelBestellbrief picks the branch-wise template.
                    this._BestellParameter.Gruppierung = BestellBriefGruppierung.FilialweiseGetrennt;
                    this._HoleArtikel(anzahlFilialen.bpag_key_fili);
                }
            }
            else
            {
                // In branch-separated mode, _Filialen must already be set, because it is iterated
                // here.
                foreach (var filiale in this._Filialen)
                {
                    this._HoleArtikel(filiale.KeyFili);
                }
            }
        }

        /// <summary>
        /// Leaves _Filialen unchanged when the service returns null or an empty list.
        /// </summary>
        protected void _HoleFilialen()
        {
            var filialen = this._FilialenService.HoleAlle(this._ServerParameter);
            if (filialen != null && filialen.Any())
            {
                this._Filialen = filialen;
            }
        }

        /// <summary>
        /// Joins the supplier keys of all headers with commas, so keys 12, 12 and 40 give
        /// "12,12,40". It then loads the branch customer numbers for those suppliers with a
        /// SelectIn filter. _Koepfe must not be null here.
        /// </summary>
        protected void _HoleFilialkundennrFuerDieLieferanten()
        {
            var keyLiefListe = this._Koepfe.Select(x => x.Bkop.bkop_key_lief).ToList();
            var keyLiefAlsString = string.Join(",", keyLiefListe);
            this._FilialKundennummern = this._LfknService.HoleAlleFuerFilter(this._ServerParameter, this._ErstelleFilterFuerFilialkundennr(keyLiefAlsString));
        }

        private List<Filterkriterium> _ErstelleFilterFuerFilialkundennr(string keyLiefAlsString)
        {
            List<Filterkriterium> filterliste = new List<Filterkriterium>{
                new Filterkriterium
                {
                    Tabellenfeld = "lfkn_key_lief",
                    Filtertyp = Filtertyp.Und,
                    Operator = Operator.SelectIn,
                    Wert = keyLiefAlsString
                }
            };
            return filterliste;
        }

        /// <summary>
        /// Appends to _Artikel, which _HoleFilialAbhaengigeDaten resets beforehand. A null or empty
        /// result adds nothing.
        /// </summary>
        protected void _HoleArtikel(int keyFili)
        {
            var artikel = this._ArtikelService.HoleAlleFuerParameter(this._ServerParameter,
                                                                     this._BestellParameter,
                                                                     keyFili);
            if (artikel != null && artikel.Any())
            {
                this._Artikel.AddRange(artikel);
            }
        }

        /// <summary>
        /// Throws a DataException when no client comes back. Otherwise it takes the first client
        /// and reads its letter logo through the image helper, using mans_brief_firmenlogo.
        /// </summary>
        protected void _HoleMandanten()
        {
            var mandanten = this._MandantService.HoleAlle(this._ServerParameter);
            if (mandanten == null || !mandanten.Any())
            {
                throw new DataException(
                    "BestellBriefImplementation: Die Hausanschrift des Mandanten konnte nicht ermittelt werden.");
            }
            this._Mandant = mandanten.First();
            this._Mandant.Logo = _ImageHelper.ReadImageFile(this._Mandant.Mans.mans_brief_firmenlogo);
        }

        /// <summary>
        /// Loads only the headers whose bkop_bestnr is in the comma list built by
        /// _ErstelleBestellNrListeFuerFilter.
        /// </summary>
        protected void _HoleKoepfe()
        {
            List<Filterkriterium> filterliste = this._ErstelleKopf();
            this._Koepfe = this._KopfService.HoleAlleFuerFilter(this._ServerParameter, filterliste);
        }

        private List<Filterkriterium> _ErstelleKopf()
        {
            List<Filterkriterium> filterliste = new List<Filterkriterium>{
                new Filterkriterium
                {
                    Tabellenfeld = "bkop_bestnr",
                    Filtertyp = Filtertyp.Und,
                    Operator = Operator.SelectIn,
                    Wert = this._BestellParameter.BestellNrListeAlsString
                }
            };
            return filterliste;
        }

        /// <summary>
        /// For order numbers 101 and 102 this builds "101,102," and passes it to EntferneAmEnde
        /// together with the comma, producing the value used by the SelectIn filters.
        /// </summary>
        protected void _ErstelleBestellNrListeFuerFilter()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var bestellNr in this._BestellParameter.BestellNr)
            {
                sb.AppendFormat("{0},", bestellNr);
            }
            this._BestellParameter.BestellNrListeAlsString = sb.ToString().EntferneAmEnde(",");
        }

        /// <summary>
        /// Throws when either parameter is null or the order number list is null or empty. Both
        /// parameters are stored only after every check passes, so a failed call leaves the
        /// previous ones in place.
        /// </summary>
        private void _PruefeParameter(ServerParameter serverParameter, BestellParameter bestellParameter)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
            if (bestellParameter == null)
            {
                throw new ArgumentNullException("bestellParameter");
            }
            if (bestellParameter.BestellNr == null || !bestellParameter.BestellNr.Any())
            {
                throw new ArgumentException("Keine Bestellnummern.");
            }
            this._BestellParameter = bestellParameter;
            this._ServerParameter = serverParameter;
        }

    }
}
