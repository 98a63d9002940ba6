/*
 * Creates new article records and fills default values into new or existing ones. ErzeugeArtikel
 * builds a skeleton with status New, current timestamps, an empty price list, default attributes,
 * a minimum order quantity and marketplaces. ErzeugeArtikelMitStandardwerten also applies defaults
 * to that skeleton, and SetzeStandardwerte applies them to an article the caller passes in.
 * Defaults run in two passes: a load pass queries colour, season, seasonal code, risk and the
 * online option only where the article field is empty, then an entry pass writes the results in.
 * All of this works through instance fields, so every public entry point validates and stores its
 * arguments before any private step runs.
 */
using System;
using System.Linq;
using GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Resourcen;
using GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    [System.ServiceModel.Activation.AspNetCompatibilityRequirements(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
    public class ArtikeldatenStandardwerteImplementation : IArtikeldatenStandardwerteService
    {
        /// <summary>
        /// Risk code written into agru_risiko whenever the default risk lookup succeeds; the
        /// looked-up Risi record only supplies the description.
        /// </summary>
        private const string _ArtikelRisiko = "3";
        /// <summary>
        /// Variant key given to an article whose aaus_key_aaus is still 0.
        /// </summary>
        private const byte _ArtikelAusfuehrung = 1;
        /// <summary>
        /// Import type used when aaus_imp_art is null or empty; a single space does not count as
        /// empty for string.IsNullOrEmpty, so it survives later passes.
        /// </summary>
        private const string _ImportArt = " ";
        /// <summary>
        /// Business-area key, used only when agru_key_gebe is null.
        /// </summary>
        private readonly byte? _GeschaeftsBereich = 1;

        // It is not possible to inject datetime.
        internal Func<DateTime> _AktuellesDatum = () => DateTime.Now;

        private readonly IArtikelnummerVerwalterService _ArtikelnummerVerwalterService;
        private readonly IFarbService _FarbService;
        private readonly ISaisImplementation _SaisService;
        private readonly IJzkzService _JzkzService;
        private readonly IRisiService _RisiService;
        readonly IIAbbildungSucheService _AbbildungSucheService;
        private readonly IOptiService _OptiService;
        readonly IMaplService _MaplService;

        /// <summary>
        /// Per-call state set by the validation methods and read by every private step; a public
        /// method that skipped validation would work on the previous call's objects.
        /// </summary>
        private ServerParameter _ServerParameter;
        private Artikeldaten _Artikeldaten;
        /// <summary>
        /// Results of the load pass; each is assigned only when its article field is empty, and the
        /// matching entry step checks the same condition before reading it.
        /// </summary>
        private Farb _Farbe;
        private Sais _Saison;
        private Jzkz _Jahreszeit;
        private Risi _Risiko;
        private bool _IstOnlineartikel;
        private bool _ArtikelWirdGespeichert;
        private bool _LfdnrZuruecksetzen;

        /// <summary>
        /// The parameterless constructor wires in the concrete lookup services, article number
        /// manager and marketplace service; the other constructor accepts them as interfaces.
        /// </summary>
        public ArtikeldatenStandardwerteImplementation() : 
            this(new FarbImplementation(), new SaisImplementation(), new JzkzImplementation(), new RisiImplementation(),
                new AbbildungSucheImplementation(), new ElvoNex.Implementationen.Artikelverwaltung.ArtikelnummerVerwalterImplementation(), new OptiImplementation(), new MaplImplementation())
        {
        }

        public ArtikeldatenStandardwerteImplementation(IFarbService farbService, ISaisImplementation saisService, IJzkzService jzkzService, IRisiService risiService,
            IIAbbildungSucheService abbildungSucheService, IArtikelnummerVerwalterService artikelnummerVerwalterService, IOptiService optiService, IMaplService maplService)
        {
            _ArtikelnummerVerwalterService = artikelnummerVerwalterService;
            _FarbService = farbService;
            _SaisService = saisService;
            _JzkzService = jzkzService;
            _RisiService = risiService;
            _AbbildungSucheService = abbildungSucheService;
            _OptiService = optiService;
            _MaplService = maplService;
            _ArtikelWirdGespeichert = false;
        }

        /// <summary>
        /// Erzeugt einen neuen Artikel.
        /// </summary>
        /// <param name="serverParameter"> Die ServerParameter </param>
        /// <returns> Der Artikel </returns>
        [System.ServiceModel.OperationBehavior(Impersonation = System.ServiceModel.ImpersonationOption.Allowed)]
        public GlobaleDefinitionen.Artikeldaten ErzeugeArtikel(GlobaleDefinitionen.ServerParameter serverParameter)
        {
            // Returns the bare skeleton without any default lookups; _ErzeugeArtikel already calls
            // the marketplace service with _ServerParameter, so validation has to run first.
            _PruefeServerParameter(serverParameter);
            _ErzeugeArtikel();
            return _Artikeldaten;
        }

        /// <summary>
        /// Erzeugt einen neuen Artikel mit Standardwerten.
        /// </summary>
        /// <param name="serverParameter"> Die ServerParameter </param>
        /// <param name="lfdnrZuruecksetzen"> lfnr zurücksetzen </param>
        /// <returns> Der Artikel </returns>
        [System.ServiceModel.OperationBehavior(Impersonation = System.ServiceModel.ImpersonationOption.Allowed)]
        public Artikeldaten ErzeugeArtikelMitStandardwerten(ServerParameter serverParameter, bool lfdnrZuruecksetzen)
        {
            _LfdnrZuruecksetzen = lfdnrZuruecksetzen;
            _PruefeServerParameter(serverParameter);
            _ErzeugeArtikel();
            // The new skeleton has agru_anr set to an empty string, so this pass always asks the
            // number manager for an article number.
            _SetzeStandardwerte();
            return _Artikeldaten;
        }

        /// <summary>
        /// Setzt Standardwerte im Artikel
        /// </summary>
        /// <param name="serverParameter"> Die ServerParameter </param>
        /// <param name="artikeldaten"> Die zu setzenden Artikeldaten </param>
        /// <param name="artikelWirdGespeichert">true, wenn der Artikel gespeichert wird </param>
        /// <returns>Der Artikel</returns>
        [System.ServiceModel.OperationBehavior(Impersonation = System.ServiceModel.ImpersonationOption.Allowed)]
        public Artikeldaten SetzeStandardwerte(ServerParameter serverParameter, Artikeldaten artikeldaten, bool artikelWirdGespeichert)
        {
            _ArtikelWirdGespeichert = artikelWirdGespeichert;
            _PruefeServerParameter(serverParameter);
            // The caller's object itself is adopted: defaults are written into it and the same
            // instance is returned.
            _PruefeArtikel(artikeldaten);
            _SetzeStandardwerte();
            return _Artikeldaten;
        }

        /// <summary>
        /// Initialisiert den Service.
        /// </summary>
        /// <param name="dbZugriff"> DbZugriff </param>
        [System.ServiceModel.OperationBehavior(Impersonation = System.ServiceModel.ImpersonationOption.Allowed)]
        public void Initialisiere(IDbZugriff dbZugriff)
        {
            // Hands the database access to each lookup service and the marketplace service; the
            // article number manager is not initialised here.
            _FarbService.InitialisiereImplementation(dbZugriff);
            _SaisService.InitialisiereImplementation(dbZugriff);
            _JzkzService.InitialisiereImplementation(dbZugriff);
            _RisiService.InitialisiereImplementation(dbZugriff);
            _OptiService.InitialisiereImplementation(dbZugriff);
            _AbbildungSucheService.InitialisiereImplementation(dbZugriff);
            _MaplService.InitialisiereImplementation(dbZugriff);
        }

        private void _PruefeServerParameter(ServerParameter serverParameter)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
            _ServerParameter = serverParameter;
        }

        private void _PruefeArtikel(Artikeldaten artikel)
        {
            if (artikel == null)
            {
                throw new ArgumentNullException("artikel");
            }
            _Artikeldaten = artikel;
            // Weitere receives the colour, season, seasonal code and risk descriptions, so it is
            // created before any entry step dereferences it.
            if (_Artikeldaten.Weitere == null)
            {
                _Artikeldaten.Weitere = new ArtikeldatenErgaenzungen();
            }
        }

        private void _ErzeugeArtikel()
        {
            // The price list, attributes, Weitere and minimum order quantity are all created here,
            // so later steps can write into them without null checks; agru_key_agru 0 and status
            // New mark the record as not yet stored.
            _Artikeldaten = new Artikeldaten
            {
                Status = ElementStatus.New,
                Grunddaten = new Agru
                {
                    agru_key_agru = 0,
                    agru_anlagedatum = _AktuellesDatum(),
                    agru_editdat = _AktuellesDatum(),
                    agru_anr = string.Empty,
                    agru_schaufensterartikel = true,
                    Status = ElementStatus.New
                },
                Ausfuehrung = new Aaus
                {
                    aaus_anlagedatum = _AktuellesDatum(),
                    aaus_editdat = _AktuellesDatum(),
                    Status = ElementStatus.New
                },
                Weitere = new ArtikeldatenErgaenzungen
                {
                    Status = ElementStatus.New
                },
                Artikelpreise = _ErzeugeNeueArtikelpreise(),
                Attribute = _ErzeugeNeueAttributeMitStandardwerten(),
                AeanGroessenListe = new System.Collections.Generic.List<Aean>(),
                ArtikelMindestBestellMenge = new Ambm { ambm_anlagedatum = _AktuellesDatum(), ambm_editdat = _AktuellesDatum(), Status = ElementStatus.New },
                Marktplaetze = _SetzeMarktplaetzteDefaultwerte()
            };
        }

        private Artikelpreise _ErzeugeNeueArtikelpreise()
        {
            // Empty observable price list, used for new skeletons and for existing articles whose
            // Artikelpreise is null.
            return new Artikelpreise { Preise = new System.Collections.ObjectModel.ObservableCollection<PreisPosition>(), Status = ElementStatus.New };
        }

        private void _SetzeStandardwerte()
        {
            // Loading must come before entering, because the entry steps only consume the fields
            // filled by the load pass.
            _LadeStandardwerte();
            _TrageStandartwerteEin();
        }

        private void _LadeStandardwerte()
        {
            _LadeFarbe();
            _LadeSaison();
            // Has to follow _LadeSaison because the seasonal-code filter reads the season that was
            // just loaded.
            _LadeJahreszeitenKennzeichen();
            _LadeRisiko();
            _LadeArtikelOption();
        }

        private void _LadeFarbe()
        {
            if (string.IsNullOrEmpty(_Artikeldaten.Ausfuehrung.aaus_farbe))
            {
                _Farbe = _FarbService.HoleStandardFarbe(_ServerParameter);
            }
        }

        private void _LadeSaison()
        {
            if (_Artikeldaten.Grunddaten.agru_key_saison == 0)
            {
                _Saison = _SaisService.ErmittleSaisonBeiNeuanlage(_ServerParameter);
            }
        }

        private void _LadeJahreszeitenKennzeichen()
        {
            // Looks up the seasonal code only when the article has none (null or 0) and a default
            // season is available, and takes the first match. If nothing matches, FirstOrDefault
            // assigns null, and the entry step later logs a warning.
            if (_Artikeldaten.Grunddaten.agru_jzkz == null || _Artikeldaten.Grunddaten.agru_jzkz == 0)
            {
                if (_Saison != null)
                {
                    _Jahreszeit = _JzkzService.HoleAlleFuerFilter(_ServerParameter, _JzkzFilter()).FirstOrDefault();
                }
            }
        }

        private System.Collections.Generic.IList<Filterkriterium> _JzkzFilter()
        {
            // A single integer equality criterion on jzkz_jzkz, with the loaded season's sais_jzkz
            // as its value; the caller guarantees _Saison is non-null.
            return new System.Collections.Generic.List<Filterkriterium>
            {new Filterkriterium { Filtertyp = Filtertyp.Int, Operator = Operator.Gleich, Tabellenfeld = "jzkz_jzkz", Wert = _Saison.sais_jzkz } };
        }

        private void _LadeRisiko()
        {
            if (string.IsNullOrEmpty(_Artikeldaten.Grunddaten.agru_risiko))
            {
                _Risiko = _RisiService.HoleStandardRisiko(_ServerParameter);
            }
        }

        private void _LadeArtikelOption()
        {
            // The online default is read only for new articles, which is the same condition the
            // entry step uses.
            if (_Artikeldaten.Status == ElementStatus.New)
            {
                _IstOnlineartikel = _OptiService.HoleBoolWertMitDefault(_ServerParameter, 543, false);
            }
        }

        private void _TrageStandartwerteEin()
        {
            // The entry steps run in this order, so the number manager in _TragStandardwerteEin
            // receives the article with colour, season, seasonal code, risk and online flag
            // already filled.
            _TragFarbeEin();
            _TragSaisonEin();
            _TragJahreszeitenKennzeichenEin();
            _TragRisikoEin();
            _TragArtikelOptionEin();
            _TragStandardwerteEin();
            _TrageAttributeMitStandardwertenEin();
        }

        private void _TragFarbeEin()
        {
            if (string.IsNullOrEmpty(_Artikeldaten.Ausfuehrung.aaus_farbe))
            {
                _SetzeFarbWerte();
            }
        }

        private void _SetzeFarbWerte()
        {
            // A failed colour lookup does not throw: it logs a warning under the user id and
            // leaves the article without a colour. The season, seasonal-code and risk steps follow
            // the same pattern.
            if (_Farbe == null)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warn, StaticsResourcen.Resourcen["DieStandardfarbeKonnteNichtErmitteltWerden"], _ServerParameter.UserId, "IPOS", null);
                return;
            }
            _Artikeldaten.Ausfuehrung.aaus_farbe = _Farbe.farb_farbe;
            _Artikeldaten.Weitere.farb_bez = _Farbe.farb_bez;
        }

        private void _TragSaisonEin()
        {
            if (_Artikeldaten.Grunddaten.agru_key_saison == 0)
            {
                _SetzeSaisonWerte();
            }
        }

        private void _TragJahreszeitenKennzeichenEin()
        {
            if (_Artikeldaten.Grunddaten.agru_jzkz == null || _Artikeldaten.Grunddaten.agru_jzkz == 0)
            {
                _SetzeJahreszeitenKennzeichen();
            }
        }

        private void _SetzeJahreszeitenKennzeichen()
        {
            if (_Jahreszeit == null)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warn, StaticsResourcen.Resourcen["DasJahreszeitenKennzeichenDerStandardsaisonKonnteNichtErmitteltWerden"], _ServerParameter.UserId, "IPOS", null);
                return;
            }
            _Artikeldaten.Grunddaten.agru_jzkz = _Jahreszeit.jzkz_jzkz;
            _Artikeldaten.Weitere.jzkz_bez = _Jahreszeit.jzkz_bez;
        }

        private void _SetzeSaisonWerte()
        {
            if (_Saison == null)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warn, StaticsResourcen.Resourcen["DieStandardsaisonKonnteNichtErmitteltWerden"], _ServerParameter.UserId, "IPOS", null);
                return;
            }
            // The season key, code and description go into the base data, and code and description
            // are also copied into Weitere.
            _Artikeldaten.Grunddaten.agru_key_saison = _Saison.sais_key_saison;
            _Artikeldaten.Grunddaten.agru_sais_saison = _Saison.sais_saison;
            _Artikeldaten.Grunddaten.agru_saisbez = _Saison.sais_bez;
            _Artikeldaten.Weitere.sais_bez = _Saison.sais_bez;
            _Artikeldaten.Weitere.sais_saison = _Saison.sais_saison;
        }

        private void _TragRisikoEin()
        {
            if (string.IsNullOrEmpty(_Artikeldaten.Grunddaten.agru_risiko))
            {
                _SetzeRisikoWerte();
            }
        }

        private void _TragArtikelOptionEin()
        {
            if (_Artikeldaten.Status == ElementStatus.New)
            {
                // An explicit value from the caller is kept, so false stays false; only null takes
                // the option value.
                if (!_Artikeldaten.Ausfuehrung.aaus_onlineartikel.HasValue)
                {
                    _Artikeldaten.Ausfuehrung.aaus_onlineartikel = _IstOnlineartikel;
                }
            }
        }

        private void _SetzeRisikoWerte()
        {
            if (_Risiko == null)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warn, StaticsResourcen.Resourcen["DasStandardrisikoKonnteNichtErmitteltWerden"], _ServerParameter.UserId, "IPOS", null);
                return;
            }
            // The constant code is written here instead of a code from the looked-up record, which
            // only decides whether anything is written and supplies risi_bez.
            _Artikeldaten.Grunddaten.agru_risiko = _ArtikelRisiko;
            _Artikeldaten.Weitere.risi_bez = _Risiko.risi_bez;
        }

        private void _TragStandardwerteEin()
        {
            // Each default below applies only while its field is null, empty or 0, so values that
            // are already set are never overwritten.
            if (_Artikeldaten.Artikelpreise == null)
            {
                _Artikeldaten.Artikelpreise = _ErzeugeNeueArtikelpreise();
            }
            if (_Artikeldaten.Ausfuehrung.aaus_key_aaus == 0)
            {
                _Artikeldaten.Ausfuehrung.aaus_key_aaus = _ArtikelAusfuehrung;
            }
            if (_Artikeldaten.Grunddaten.agru_key_gebe == null)
            {
                _Artikeldaten.Grunddaten.agru_key_gebe = _GeschaeftsBereich;
            }
            if (string.IsNullOrEmpty(_Artikeldaten.Ausfuehrung.aaus_imp_art))
            {
                _Artikeldaten.Ausfuehrung.aaus_imp_art = _ImportArt;
            }
            if (string.IsNullOrEmpty(_Artikeldaten.Grunddaten.agru_anr))
            {
                // The article number is requested last, once the earlier defaults are in place,
                // and the caller's reset flag is passed through.
                _Artikeldaten.Grunddaten.agru_anr = _ArtikelnummerVerwalterService.ErmittleArtikelnummerAus(_ServerParameter, _Artikeldaten, _LfdnrZuruecksetzen);
            }
            if (_Artikeldaten.Marktplaetze == null)
            {
                // The marketplace service is only queried again when the article has no
                // marketplace list.
                _Artikeldaten.Marktplaetze = _SetzeMarktplaetzteDefaultwerte();
            }
        }

        private void _TrageAttributeMitStandardwertenEin()
        {
            // Existing attributes are never replaced; only a null Attribute receives a new default
            // Attr.
            if (_Artikeldaten.Attribute != null && _ArtikelWirdGespeichert == true)
            {
                return;
            }
            if (_Artikeldaten.Attribute == null)
            {
                _Artikeldaten.Attribute = _ErzeugeNeueAttributeMitStandardwerten();
            }
        }

        private Attr _ErzeugeNeueAttributeMitStandardwerten()
        {
            return new Attr
            {
                attr_oss = true,
                attr_editdat = _AktuellesDatum(),
                Status = ElementStatus.New
            };
        }

        /// <summary>
        /// Builds one Marktplatz per record returned by the marketplace service. Each record's
        /// mapl_aktiv is overwritten with its mapl_default_aktiv before wrapping, and each
        /// Marktplatz is marked Modified. A null result yields an empty Marktplaetze.
        /// </summary>
        private Marktplaetze _SetzeMarktplaetzteDefaultwerte()
        {
            var marktplaetze = new Marktplaetze();
            var maplList = _MaplService.HoleAlle(_ServerParameter);
            if (maplList == null)
            {
                return marktplaetze;
            }
            foreach (var mapl in maplList)
            {
                mapl.mapl_aktiv = mapl.mapl_default_aktiv;
                var marktplatz = new Marktplatz(mapl) { Status = ElementStatus.Modified };
                marktplaetze.Add(marktplatz);
            }
            return marktplaetze;
        }
    }
}
