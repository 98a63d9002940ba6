/*
 * Loads article data and enriches it for callers. A filtered article list comes from the base
 * implementation, and each article then gets its image, marketplace attribute record, minimum
 * order quantity and price promotion flag, one lookup per article per step. A separate price query
 * combines mapper prices, the first matching stock record from the abes service and an image into
 * a sales entry. Services are injected through the constructors, and the parameterless constructor
 * creates concrete implementations. StandardwerteIgnorieren is the one setting shared across
 * calls, and it decides how missing attribute records are filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Collections.ObjectModel;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Logging;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Zugriffslogik für Artikel
    /// </summary>
    public class ArtikelImplementation : ImplementationenBasis<Artikel, IArtikelMapper>, IArtikelService
    {
        /// <summary>
        /// Reads article image files, both for list enrichment and for the single sales entry in
        /// HoleArtikelpreiseFuer.
        /// </summary>
        private readonly IImageHelper _ImageHelper;
        /// <summary>
        /// Works out the image directory for the current server parameters; its exceptions are
        /// caught in _ErmitteleDenBildpfad.
        /// </summary>
        private readonly IBildpfadOrganisator _BildpfadOrganisator;
        private readonly IAttrService _AttributeService;
        /// <summary>
        /// Protected rather than private readonly, so derived classes can read or reassign it.
        /// </summary>
        protected IAbesService _AbesService;
        private readonly IAmbmService _AmbmService;
        private readonly IMaplService _MaplService;

        /// <summary>
        /// When true, an article without a stored attribute record gets an Attr with only Status
        /// set to Neu instead of the default marketplace flags.
        /// </summary>
        public bool StandardwerteIgnorieren { get; set; }

        #region Konstruktoren und Initialisierung
        /// <summary>
        /// Creates concrete implementations of every dependency and hands them to the full
        /// constructor.
        /// </summary>
        public ArtikelImplementation()
            : this(
                new ArtikelMapper(),
                new ImageHelper(),
                new BildpfadOrganisator(new OptiImplementation(), new VerzeichnisBasisOperationen()),
                new AttrImplementation(),
                new ArtikelKopierer(),
                new AbesImplementation(),
                new AmbmImplementation(),
                new MaplImplementation())
        {
        }

        public ArtikelImplementation(IArtikelMapper mapper, IImageHelper imageHelper, IBildpfadOrganisator bildpfadOrganisator, IAttrService attributeService, IArtikelKopierer artikelKopierer, IAbesService abesService, IAmbmService ambmService, IMaplService maplService)
            : base(mapper)
        {
            _ImageHelper = imageHelper;
            _BildpfadOrganisator = bildpfadOrganisator;
            _AttributeService = attributeService;
            _AbesService = abesService;
            _AmbmService = ambmService;
            _MaplService = maplService;
        }

        /// <summary>
        /// Only the attribute and minimum order services are assigned here, and the base gets a
        /// session factory; the image helper, picture path, abes and marketplace fields keep their
        /// default value.
        /// </summary>
        public ArtikelImplementation(IArtikelMapper mapper, IDbSessionFactory sessionFactory, IAttrService attributeService, IAmbmService ambmService)
            : base(mapper, sessionFactory)
        {
            _AttributeService = attributeService;
            _AmbmService = ambmService;
        }

        /// <summary>
        /// Hands the database access to the mapper, which the price queries and promotion checks
        /// below use.
        /// </summary>
        public override void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            Mapper.InitialisiereMapper(dbZugriff);
        }
        #endregion

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public virtual FehlerObjekt SpeichereArtikelUndAktualisierePreiseDerBestellpositionen(ServerParameter parameter,
            Artikel element,
            IList<OffeneArtikelAuftragsPosition> offeneAuftragsPositionen)
        {
            throw new NotImplementedException();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public virtual FehlerObjekt Speichere(ServerParameter parameter, Artikel element, IList<OffeneArtikelAuftragsPosition> offeneAuftragsPositionen)
        {
            throw new NotImplementedException();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public virtual FehlerObjekt SpeichereArtikelUndAendereungen(ServerParameter parameter, Artikel element)
        {
            throw new NotImplementedException();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public virtual IList<DateTime> HoleAlleDatumswerteVonZukuenftigenPreisen(ServerParameter serverparameter, int keyAgru, byte keyAaus)
        {
            throw new NotImplementedException();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public virtual string HoleZuletztBearbeitetenArtikel(ServerParameter parameter)
        {
            throw new NotImplementedException();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public virtual int KopiereArtikel(ServerParameter parameter, Artikeldaten artikeldaten)
        {
            throw new NotImplementedException();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public virtual int KopiereArtikelMitDispos(ServerParameter parameter, Artikeldaten artikeldaten, DispoInfo dispoInfo)
        {
            throw new NotImplementedException();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public virtual FehlerObjekt LoescheArtikel(ServerParameter parameter, int agruKeyAgru)
        {
            throw new NotImplementedException();
        }

        #region Artikelpreise holen
        /// <summary>
        /// Prices come from the mapper, and stock from abes records matched on tenant, article,
        /// variant, branch and size position; with no match, stock falls back to 0.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public VerkaufsErfassung HoleArtikelpreiseFuer(ServerParameter parameter, ArtikelSuche artikel, GroesseSuche groesse, int keyFili, DateTime abDatum)
        {
            var mapperErgebnis = Mapper.HoleArtikelpreiseFuer(parameter, artikel, groesse, keyFili, abDatum);
            // The variant key is narrowed to byte to fit the filter helper's parameter type.
            var abes = _AbesService.HoleAlleFuerFilter(parameter, _ErstelleAbesFilter(parameter, artikel.agru_key_agru, (byte)artikel.aaus_key_aaus, keyFili, groesse.grps_pos_ref));

            // If several stock records match, only the first one in the returned order is used.
            var bestand = abes.Any() ? abes[0].abes_m_bestand : 0;
            var verkauf = abes.Any() ? abes[0].abes_m_verkauft : 0;

            // The stock value is cast to int before it goes into the sales entry.
            return _ErstelleVerkauf(parameter, artikel, mapperErgebnis, (int)bestand, (int)verkauf);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public bool IstArtikelInPreisAktion(ServerParameter serverParameter, int keyAgru, int keyAaus, DateTime pruefDatum)
        {
            return Mapper.IstArtikelInPreisAktion(serverParameter, keyAgru, keyAaus, pruefDatum);
        }

        /// <summary>
        /// Builds five equality criteria through the Filterkriterium factory, one per key column of
        /// the stock table.
        /// </summary>
        private IList<Filterkriterium> _ErstelleAbesFilter(ServerParameter parameter, int keyAgru, byte keyAaus, int keyFili, byte posRef)
        {
            return new List<Filterkriterium>()
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Gleich, Operator.Gleich, "abes_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Gleich, Operator.Gleich, "abes_key_agru", keyAgru),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Gleich, Operator.Gleich, "abes_key_aaus", keyAaus),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Gleich, Operator.Gleich, "abes_key_fili", keyFili),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Gleich, Operator.Gleich, "abes_pos_ref", posRef)
            };
        }

        /// <summary>
        /// Null values for target price, gross and net purchase price become 0, while the current
        /// price and discount are copied as they are. The image path may be an empty string, and
        /// ReadImageFile is not wrapped in a try block here, so its exceptions reach the caller.
        /// </summary>
        private VerkaufsErfassung _ErstelleVerkauf(ServerParameter parameter, ArtikelSuche artikel, PreisPosition preisPosition, int bestand, int verkauf)
        {
            var result = new VerkaufsErfassung
            {
                VkSoll = preisPosition.Vk.arvk_vk_soll ?? 0,
                VkAkt = preisPosition.Vk.arvk_vk_akt,
                EkBrutto = preisPosition.Ek.arek_brutto ?? 0,
                EkNetto = preisPosition.Ek.arek_netto ?? 0,
                Rabatt = preisPosition.Ek.arek_rabatt,
                BestandVerkauf = bestand,
                ArtikelImage = _ImageHelper.ReadImageFile(_ErmitteleDenBildpfad(parameter), artikel.aaus_bild_name)
            };

            return result;
        }
        #endregion

        /// <summary>
        /// Enriches the base result in this order: images, attributes, minimum order quantities,
        /// promotion flags. For 10 articles this issues up to 30 further service and mapper queries
        /// plus 10 image reads.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override ObservableCollection<Artikel> HoleAlleFuerFilter(ServerParameter parameter,
            IList<Filterkriterium> filterkriterien)
        {
            ObservableCollection<Artikel> liste = base.HoleAlleFuerFilter(parameter, filterkriterien);

            _LadeAlleArtikelbilder(parameter, liste);
            _LadeAlleArtikelAttribute(parameter, liste);
            _LadeAlleArtikelMindestbestellmenge(parameter, liste);
            _LadeArtikelAktionInformation(parameter, liste);

            return liste;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public virtual ListenArtikel SpeichereArtikel(ServerParameter parameter, Artikel element)
        {
            // Saves through the base implementation and then returns a new ListenArtikel rather
            // than data from the saved element.
            base.Speichere(parameter, element);
            return new ListenArtikel();
        }

        /// <summary>
        /// For each article only the first matching attribute record is used; a null result list is
        /// skipped.
        /// </summary>
        private void _LadeAlleArtikelAttribute(ServerParameter parameter, IEnumerable<Artikel> result)
        {
            if (result == null)
            {
                return;
            }

            foreach (var artikel in result)
            {
                var attr = _AttributeService.HoleAlleFuerFilter(parameter, _ErstelleFilterFuerAttribute(artikel)).FirstOrDefault();
                // A missing record is replaced by a new, unsaved Attr whose content depends on
                // StandardwerteIgnorieren.
                artikel.Attribute = attr ?? _ErzeugeNeueAttributeMitStandardwerten();

            }
        }

        /// <summary>
        /// Same pattern as the attribute loading: first matching record per article, otherwise a
        /// fresh default.
        /// </summary>
        private void _LadeAlleArtikelMindestbestellmenge(ServerParameter parameter, IEnumerable<Artikel> result)
        {
            if (result == null)
            {
                return;
            }

            foreach (var artikel in result)
            {
                var ambm = _AmbmService.HoleAlleFuerFilter(parameter, _ErstelleFilterFuerMindestbestellmenge(artikel)).FirstOrDefault();
                artikel.ArtikelMindestBestellMenge = ambm ?? _ErzeugeNeueAmbm(parameter, artikel);
            }
        }

        /// <summary>
        /// Builds an unsaved record from the article's tenant, article key and variant key, with
        /// minimum quantity 0 and both dates set to local DateTime.Now. Status Neu marks it for
        /// insertion on a later save.
        /// </summary>
        private Ambm _ErzeugeNeueAmbm(ServerParameter parameter, Artikel artikel)
        {
            var ambm = new Ambm
            {
                ambm_mandant = artikel.Grunddaten.agru_mandant,
                ambm_key_agru = artikel.Grunddaten.agru_key_agru,
                ambm_key_aaus = artikel.Ausfuehrung.aaus_key_aaus,
                ambm_mindest_menge = 0,
                ambm_editor = parameter.Editor,
                ambm_editdat = DateTime.Now,
                ambm_anlagedatum = DateTime.Now,
                Status = ElementStatus.Neu
            };

            return ambm;
        }

        /// <summary>
        /// Checks each article against the current local time, so the flag reflects promotions
        /// active at the moment of loading.
        /// </summary>
        private void _LadeArtikelAktionInformation(ServerParameter serverParameter, ObservableCollection<Artikel> result)
        {
            if (result == null || !result.Any())
            {
                return;
            }

            foreach (var artikel in result)
            {
                var aktion = Mapper.IstArtikelInPreisAktion(serverParameter, artikel.Grunddaten.agru_key_agru, artikel.Ausfuehrung.aaus_key_aaus, DateTime.Now);
                artikel.ArtikelIstInAktion = aktion;
            }
        }

        #region AmbmHelper

        /// <summary>
        /// Unlike the attribute filter, this one also matches the supplier key from the article
        /// master data.
        /// </summary>
        private IList<Filterkriterium> _ErstelleFilterFuerMindestbestellmenge(Artikel artikel)
        {
            return new List<Filterkriterium>()
            {
                _ErstelleFilterkriterium("ambm_key_agru", artikel.Grunddaten.agru_key_agru),
                _ErstelleFilterkriterium("ambm_key_lief", artikel.Grunddaten.agru_key_lief),
                _ErstelleFilterkriterium("ambm_key_aaus", artikel.Ausfuehrung.aaus_key_aaus)
            };
        }
        #endregion

        #region Attribute Helper
        /// <summary>
        /// Both branches return a new Attr with Status Neu. Without StandardwerteIgnorieren,
        /// attr_oss is true and every other listed marketplace flag is false.
        /// </summary>
        private Attr _ErzeugeNeueAttributeMitStandardwerten()
        {
            Attr result;
            if (StandardwerteIgnorieren)
            {
                result = new Attr {Status = ElementStatus.Neu};
                return result;
            }

            result = new Attr
            {
                attr_oss = true,
                attr_prime = false,
                attr_ebay_plus = false,
                attr_schuhe_de = false,
                attr_zalando = false,
                attr_ebay = false,
                attr_amazon = false,
                attr_spartoo = false,
                attr_1_but = false,
                attr_real = false,
                attr_otto = false,
                attr_mirapodo = false,
                attr_hood = false,
                attr_klingel = false,
                attr_tamaris = false,
                attr_check24 = false,
                attr_yatego = false,
                Status = ElementStatus.Neu
            };
            return result;
        }

        /// <summary>
        /// Matches attribute records on article key and variant key only.
        /// </summary>
        private IList<Filterkriterium> _ErstelleFilterFuerAttribute(Artikel artikel)
        {
            return new List<Filterkriterium>()
            {
                _ErstelleFilterkriterium("attr_key_agru", artikel.Grunddaten.agru_key_agru),
                _ErstelleFilterkriterium("attr_key_aaus", artikel.Ausfuehrung.aaus_key_aaus)
            };
        }
        #endregion

        #region Filter-Helper

        /// <summary>
        /// Creates a single equality criterion for the given column name and value.
        /// </summary>
        private Filterkriterium _ErstelleFilterkriterium(string feld, object wert)
        {
            return new Filterkriterium
            {
                Wert = wert,
                Tabellenfeld = feld,
                Filtertyp = Filtertyp.Gleich,
                Operator = Operator.Gleich
            };
        }
        #endregion

        #region Artikelbild Helper
        /// <summary>
        /// Any exception from the path lookup becomes an empty string, so callers treat an empty
        /// result as meaning no image directory.
        /// </summary>
        private string _ErmitteleDenBildpfad(ServerParameter serverParameter)
        {
            try
            {
                return _BildpfadOrganisator.ErmittleBildpfad(serverParameter);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// An empty path skips image loading for the whole list. Otherwise a failed read is logged
        /// with the user id and the loop moves on, leaving that article's image unchanged.
        /// </summary>
        private void _LadeAlleArtikelbilder(ServerParameter parameter, IEnumerable<Artikel> result)
        {
            string bildPfad = _ErmitteleDenBildpfad(parameter);

            if (string.IsNullOrEmpty(bildPfad))
            {
                return;
            }

            foreach (var artikel in result)
            {
                try
                {
                    artikel.Ausfuehrung.ArtikelImage = _ImageHelper.ReadImageFile(bildPfad,
                        artikel.Ausfuehrung.aaus_bild_name);
                }
                catch (Exception ex)
                {
                    Logger.SchreibeException(ex, parameter.UserId, "");
                }
            }
        }
        #endregion

        /// <summary>
        /// Passes the call straight to the marketplace service with the same arguments.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<Mapl> HoleAktiveMarktplaetzeFuerDieArtikel(ServerParameter parameter, String kontext, String spaltenDefinition, IList<Int32> keyAgruListe)
        {
            return _MaplService.HoleAktiveMarktplaetzeFuerDieArtikel(parameter, kontext, spaltenDefinition, keyAgruListe);
        }
    }
}
