using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Implementationen;
using ElvoNex.Implementationen;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using System.ServiceModel;
using ElvoNex.Tools;
using ElvoNex.GlobaleDefinitionen.Edi;
using ElvoNex.GlobaleDefinitionen.Kasse;
using System.Globalization;
using GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Implementationen.Edifact;
using Implementationen.Artikelverwaltung;
using ElementStatus = GlobaleDefinitionen.ElementStatus;

namespace Implementationen
{
    /// <summary>
    /// Verwaltet die Implementierungen für die Artikelverwaltung
    /// </summary>
    public class ArtikeldatenImplementation : ArtikelImplementation, IArtikeldatenService
    {
        /// <summary>
        /// Der Standardwert für die Ausführung
        /// </summary>
        private const byte _DefaultKeyAaus = 1;

        /// <summary>
        /// Der Schlüsselgenerator
        /// </summary>
        private readonly IExtendedSchluesselGenerator _SchluesselGenerator;

        /// <summary>
        /// Der Schalter für die Optionsservice
        /// </summary>
        private readonly IOptiService _OptiService;

        /// <summary>
        /// Der Schalter für die Standardwerte
        /// </summary>
        private readonly IArtikeldatenStandardwerteService _ArtikeldatenStandardwerteImplementation;

        /// <summary>
        /// Der Schalter für die Authorisierung
        /// </summary>
        private readonly IAuthorizationService _AuthorizationService;

        /// <summary>
        /// Der Schalter für die Artikelpreise 
        /// </summary>
        private readonly IArtikelpreiseService _ArtikelpreiseService;

        /// <summary>
        /// Der Schalter für die Attribute für Artikel
        /// </summary>
        private readonly IAttrService _AttributeService;

        /// <summary>
        /// Der Schalter für das Erfassen der Ean-Nummer von Größen
        /// </summary>
        private readonly IAeanService _AeanService;

        /// <summary>
        /// Der Laufendenummernermittler für Artikel
        /// </summary>
        private readonly ILaufendeNummerErmittler _LaufendeNummerErmittler;

        /// <summary>
        /// Der Service um Artikelsortimente anzupassen
        /// </summary>
        private readonly IArtikelSortimentService _ArtikelSortimentService;

        /// <summary>
        /// Der Schalter um die Bildersymlinks zu behandeln
        /// </summary>
        private readonly IBildpfadOrganisator _BildpfadOrganisator;

        /// <summary>
        /// Der Schalter um da Bilder zu erzeugen für Artikel
        /// </summary>
        private readonly ElvoNex.Implementationen.IArtikelbildErzeuger _ArtikelbildErzeuger;

        /// <summary>
        /// Der Schalter um die Lieferantenrabatt zu übernehmen
        /// </summary>
        private readonly ILieferantenRabattUebernehmer _LieferantenRabattUebernehmer;

        /// <summary>
        /// Der Schalter für die eine Liste von Artikeln zu erzeugen
        /// </summary>
        private readonly IInListenArtikelWandler _InListenArtikelWandler;

        /// <summary>
        /// Der Schalter, der die Preise in der Ds angleicht
        /// </summary>
        private readonly IDispoPreisAngleicher _DispoPreisAngleicher;

        /// <summary>
        /// der Schalter für die Artikeldaten Zusatzinfromationen zu erweitern
        /// </summary>
        private readonly IArtikeldatenZusatzinfoErweiterer _ArtikeldatenZusatzinfoErweiterer;

        /// <summary>
        /// Der Schalter, der die MinMax-Indexprüfung ausführt
        /// </summary>
        private readonly IMinMaxPruefer _MinMaxPruefer;

        /// <summary>
        /// Der Schalter, welcher die Minindex- un Maxindexgrößen ermittelt
        /// </summary>
        private readonly IArtikelMinMaxGroessenErmittler _MinMaxGroessenErmittler;

        /// <summary>
        /// Der Artikelkopierer
        /// </summary>
        private readonly IArtikelKopierer _ArtikelKopierer;

        /// <summary>
        /// Der Dispokopierer
        /// </summary>
        private readonly IDispokopierer _DispoKopierer;

        /// <summary>
        /// Der Artikellöscher
        /// </summary>
        private readonly IArtikelloeschenImplementation _ArtikelLoescher;

        /// <summary>
        /// Der Service zum aktualisieren der Etikettendaten von Artikeln
        /// </summary>
        private readonly IEpEtikettendatenAktualisierer _EpEtikettendatenAktualisierer;

        /// <summary>
        /// Der Service für das Zuordnen des Geschlechts nach FEDAS für die Artikel
        /// </summary>
        private readonly IFedasGeschlechtZuordner _FedasGeschlechtZuordner;

        /// <summary>
        /// Der Service zur Pruefung der Artikelnummer
        /// </summary>
        private readonly IArtikelnummerPruefer _ArtikelnummerPruefer;

        /// <summary>
        /// Der Service zur Pruefung des Preises
        /// </summary>
        private readonly IArtikelPreisPruefer _ArtikelPreisPruefer;

        /// <summary>
        /// Der Service für Mindestbestellmengen für Artikel
        /// </summary>
        private readonly IAmbmService _AmbmService;

        /// <summary>
        /// Der Service für Kondigiotgruppen für Artikel
        /// </summary>
        private readonly IAkekService _AkekService;

        /// <summary>
        /// Der Service für Marktplätze für Artikel
        /// </summary>
        private readonly IAmplService _AmplService;

        /// <summary>
        /// Der Service für Daten für den Shop
        /// </summary>
        private readonly IShopDatenService _ShopDatenService;

        /// <summary>
        /// Die Liste der offenen Artikel 
        /// </summary>
        private IList<OffeneArtikelAuftragsPosition> _OffeneAuftragsPositionen;

        /// <summary>
        /// Der Schalter für das Buchen von Änderungen an Artikeln
        /// </summary>
        private readonly IAenderungsBucher _AenderungsBucher;

        /// <summary>
        /// Initialisiert eine neue Instanz von der <see cref="ArtikeldatenImplementation"/> Klasse.
        /// </summary>
        public ArtikeldatenImplementation()
            : this(
                 DatenMapperFabrik.Erzeuge<IArtikelMapper>(),
                 new ImageHelper(),
                 new BildpfadOrganisator(new OptiImplementation(), BasisFabrik.VerzeichnisBasisOperationen),
                 new AttrImplementation(),
                 new ArtikelKopierer(),
                 new AbesImplementation(),
                 new AmbmImplementation(),
                 new ExtendedSchluesselGenerator(),
                 new OptiImplementation(),
                 new ArtikeldatenStandardwerteImplementation(),
                 new AuthorizationService(),
                 new ArtikelpreiseImplementation(),
                 new AeanImplementation(),
                 new LaufendeNummerErmittler(),
                 new ArtikelSortimentImplementation(),
                 new ElvoNex.Implementationen.ArtikelbildErzeuger(),
                 new ElvoNex.Implementationen.Artikelverwaltung.LieferantenRabattUebernehmer(),
                 new GlobaleDefinitionen.Artikelverwaltung.InListenArtikelWandler(),
                 new DispoPreisAngleicher(),
                 new ElvoNex.Implementationen.Artikelverwaltung.ArtikeldatenZusatzinfoErweiterer(),
                 new AenderungsBucher(),
                 new MinMaxPruefer(),
                 new ArtikelMinMaxGroessenErmittler(),
                 new ElvoNex.Implementationen.Artikelverwaltung.Dispokopierer(),
                 new ArtikelloeschenImplementation(),
                 new FedasGeschlechtZuordner(),
                 new EpEtikettendatenAktualisierer(),
                 new ArtikelnummerPruefer(),
                 new ArtikelPreisPruefer(), 
                 new AkekImplementation(),
                 new AmplImplementation(),
                 new MaplImplementation(),
                 new ShopDatenImplementation())
        {
        }

        /// <summary>
        /// Initialisiert die Implemetation mit einem Datenbankzugriff
        /// </summary>
        /// <param name="dbZugriff">Der Datenbankzugriff</param>
        public override void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            // Only these two services and the base get the access here. The save paths bind the
            // rest per transaction in _InitialisiereImplementationenMitDbZugriff.
            _ArtikelpreiseService.InitialisiereImplementation(dbZugriff);

            _FedasGeschlechtZuordner.InitialisiereImplementation(dbZugriff);

            base.InitialisiereImplementation(dbZugriff);
        }

        /// <summary>
        /// Initialisiert eine neue Instanz von <see cref="ArtikeldatenImplementation"/> Klasse.
        /// </summary>
        /// <param name="mapper">Der Artikelmapper</param>
        /// <param name="attributeService">Der Attributeservice</param>
        /// <param name="schluesselGenerator">Der Schlüsselgenerator</param>
        /// <param name="optiService">Der Service für die Optionen</param>
        /// <param name="artikeldatenStandardwerteImplementation">Die Standardwerte für Artikel</param>
        /// <param name="authorizationService">Der Service für die Autorisierung</param>
        /// <param name="artikelpreiseService">Der Service für die Standardwerte</param>
        /// <param name="aeanService">Der Service für die Clane</param>
        /// <param name="laufendeNummerErmittler">Der Laufendenummernermittler</param>
        /// <param name="artikelSortimentService">Der Artikelsortimentservice</param>
        /// <param name="bildpfadOrganisator">Der Bildpfad-Orginisator</param>
        /// <param name="artikelbildErzeuger">Der Erzeuger der Artikelbilder</param>
        /// <param name="lieferantenRabattUebernehmer">Der Lieferantenrabattübernehmer</param>
        /// <param name="inListenArtikelWandler">Der InListenArtikelWandler</param>
        /// <param name="dispoPreisAngleicher">Der Preisangleicher für die Dispozeilen</param>
        /// <param name="artikeldatenZusatzinfoErweiterer">Der Service zum erweitern der Artikeldaten Zusatzinformationen</param>
        /// <param name="aenderungsBucher">Der Schalter fürs Buchen von Änderungen</param>
        /// <param name="minMaxPruefer">Der Service fürs Prüfen des MinMaxIndex</param>
        /// <param name="minMaxGroessenErmittler">Der Service fürs Ermitteln der MinMaxGroessen</param>
        /// <param name="dispoKopierer">Der Dispokopierer</param>
        /// <param name="artikelLoescher">Das Löschen von Artikel</param>
        /// <param name="fedasGeschlechtZuordner">Der Service zum zuordnen des Geschlechts nach FEDAS für die Artikel</param>
        /// <param name="artikelnummerPruefer">Der Service für die Prüfung der Artikelnummer</param>
        /// <param name="artikelPreisPruefer">Der Service für die Prüfung des Preises</param>
        public ArtikeldatenImplementation(
            IArtikelMapper mapper,
            IImageHelper imageHelper,
            IBildpfadOrganisator bildpfadOrganisator,
            IAttrService attributeService,
            IArtikelKopierer artikelKopierer,
            IAbesService abesImplementation,
            IAmbmService ambmService,
            IExtendedSchluesselGenerator schluesselGenerator,
            IOptiService optiService,
            IArtikeldatenStandardwerteService artikeldatenStandardwerteImplementation,
            IAuthorizationService authorizationService,
            IArtikelpreiseService artikelpreiseService,
            IAeanService aeanService,
            ILaufendeNummerErmittler laufendeNummerErmittler,
            IArtikelSortimentService artikelSortimentService,
            ElvoNex.Implementationen.IArtikelbildErzeuger artikelbildErzeuger,
            ElvoNex.Implementationen.Artikelverwaltung.ILieferantenRabattUebernehmer lieferantenRabattUebernehmer,
            IInListenArtikelWandler inListenArtikelWandler,
            IDispoPreisAngleicher dispoPreisAngleicher,
            IArtikeldatenZusatzinfoErweiterer artikeldatenZusatzinfoErweiterer,
            IAenderungsBucher aenderungsBucher,
            IMinMaxPruefer minMaxPruefer,
            IArtikelMinMaxGroessenErmittler minMaxGroessenErmittler,
            IDispokopierer dispoKopierer,
            IArtikelloeschenImplementation artikelLoescher,
            IFedasGeschlechtZuordner fedasGeschlechtZuordner,
            IEpEtikettendatenAktualisierer epEtikettendatenAktualisierer,
            IArtikelnummerPruefer artikelnummerPruefer,
            IArtikelPreisPruefer artikelPreisPruefer, 
            IAkekService akekService, 
            IAmplService amplService, 
            IMaplService maplService, 
            IShopDatenService shopDatenService)
            : base(mapper, imageHelper, bildpfadOrganisator, attributeService, artikelKopierer, abesImplementation, ambmService, maplService)
        {
            _SchluesselGenerator = schluesselGenerator;
            _OptiService = optiService;
            _ArtikeldatenStandardwerteImplementation = artikeldatenStandardwerteImplementation;
            _AuthorizationService = authorizationService;
            _ArtikelpreiseService = artikelpreiseService;
            _AttributeService = attributeService;
            _AeanService = aeanService;
            _LaufendeNummerErmittler = laufendeNummerErmittler;
            _ArtikelSortimentService = artikelSortimentService;
            _BildpfadOrganisator = bildpfadOrganisator;
            _ArtikelbildErzeuger = artikelbildErzeuger;
            _LieferantenRabattUebernehmer = lieferantenRabattUebernehmer;
            _InListenArtikelWandler = inListenArtikelWandler;
            _DispoPreisAngleicher = dispoPreisAngleicher;
            _ArtikeldatenZusatzinfoErweiterer = artikeldatenZusatzinfoErweiterer;
            _AenderungsBucher = aenderungsBucher;
            _AbesService = abesImplementation;
            _MinMaxPruefer = minMaxPruefer;
            _MinMaxGroessenErmittler = minMaxGroessenErmittler;
            _ArtikelKopierer = artikelKopierer;
            _DispoKopierer = dispoKopierer;
            _ArtikelLoescher = artikelLoescher;
            _FedasGeschlechtZuordner = fedasGeschlechtZuordner;
            _EpEtikettendatenAktualisierer = epEtikettendatenAktualisierer;
            _ArtikelnummerPruefer = artikelnummerPruefer;
            _ArtikelPreisPruefer = artikelPreisPruefer;
            _AmbmService = ambmService;
            _AkekService = akekService;
            _AmplService = amplService;
            _ShopDatenService = shopDatenService;
        }

        /// <summary>
        /// Holt alle Artikel
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="filterkriterien">die filterkriterien</param>
        /// <returns>Alle Artikel</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override ObservableCollection<Artikel> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien)
        {
            // The flag is set on the shared mapper before loading, so EK prices are mapped
            // according to the caller's system right "EkPreiseAnzeigen".
            Mapper.BenutzerDarfEkPreisAnzeigen = _AuthorizationService.HatSystemberechtigung(parameter, "EkPreiseAnzeigen");

            return HoleAlleFuerFilterUndErweitereArtikelDaten(parameter, filterkriterien);
        }

        /// <summary>
        /// Holt alle Artikel
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="filterkriterien">die filterkriterien</param>
        /// <returns>Alle Artikel</returns>
        public ObservableCollection<Artikel> HoleAlleFuerFilterUndErweitereArtikelDaten(ServerParameter parameter, IList<Filterkriterium> filterkriterien)
        {
            ObservableCollection<Artikel> artikelliste = base.HoleAlleFuerFilter(parameter, filterkriterien);

            // An empty result is returned as null, not as an empty collection.
            if (artikelliste == null || !artikelliste.Any())
            {
                return null;
            }

            // The running-number index is built once for the whole list before the loop.
            // _SetzeLaufendeNummer relies on it for each article.
            _LaufendeNummerErmittler.ErzeugeArtikelnummerVerwalterUndErmittleLfdnrIndex(parameter);

            foreach (Artikel artikel in artikelliste)
            {
                _ArtikeldatenZusatzinfoErweiterer.ErmittleWerte(parameter, artikel as Artikeldaten);
                // Loaded articles are marked Initialisiert, here for the image and in
                // _ErmittleGroessenZuMinMaxIndex for the article, so they count as unchanged on
                // the client.
                artikel.Ausfuehrung.BildStatus = ElementStatus.Initialisiert;
                _ErmittleGroessenZuMinMaxIndex(parameter, artikel);
                _SynchronisiereOriginalwerte(artikel);

                _SetzeLaufendeNummer(artikel);
            }

            return artikelliste;
        }

        /// <summary>
        /// Setzt die laufenden Nummern im Artikel
        /// </summary>
        /// <param name="artikel">Der zubearbeitende Artikel</param>
        private void _SetzeLaufendeNummer(Artikel artikel)
        {
            _LaufendeNummerErmittler.SetzeLaufendeNummerIn(artikel);
        }

        /// <summary>
        /// Ermittelt die MinMax-Indexgrossen
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="artikel">Der Artikel</param>
        private void _ErmittleGroessenZuMinMaxIndex(ServerParameter parameter, Artikel artikel)
        {
            Artikeldaten artikeldaten = artikel as Artikeldaten;

            // Articles that are not Artikeldaten get no min/max sizes and keep their status.
            if (artikeldaten == (Artikeldaten)null)
            {
                return;
            }

            _MinMaxGroessenErmittler.ErmittelGroessenFuer(parameter, artikeldaten.Ausfuehrung.aaus_min_index, artikeldaten.Ausfuehrung.aaus_max_index, artikeldaten.Grunddaten.agru_gg);
            // MinGroesse and MaxGroesse are read from the calculator right after the call for this
            // article, so the calls must not be interleaved.
            artikeldaten.MinIndexGroesse = _MinMaxGroessenErmittler.MinGroesse;
            artikeldaten.MaxIndexGroesse = _MinMaxGroessenErmittler.MaxGroesse;
            artikeldaten.Status = ElementStatus.Initialisiert;
        }

        /// <summary>
        /// Synchronisiere die Originalwerte im Artikel 
        /// </summary>
        /// <param name="artikel">der Artikel</param>
        private void _SynchronisiereOriginalwerte(IArtikel artikel)
        {
            string eigenschaftErsetzenDurch = _ErmittleOriginalwert(artikel.Attribute.attr_farb_bez, artikel.Ausfuehrung.aaus_eigenschaft1);
            artikel.Ausfuehrung.aaus_eigenschaft1 = eigenschaftErsetzenDurch;
            artikel.Attribute.attr_farb_bez = eigenschaftErsetzenDurch;

            eigenschaftErsetzenDurch = _ErmittleOriginalwert(artikel.Attribute.attr_matr_bez, artikel.Ausfuehrung.aaus_eigenschaft2);
            artikel.Ausfuehrung.aaus_eigenschaft2 = eigenschaftErsetzenDurch;
            artikel.Attribute.attr_matr_bez = eigenschaftErsetzenDurch;
        }

        /// <summary>
        /// Ermittelt den Originalwert anhand der Werte
        /// </summary>
        /// <param name="attribut">das Attribut</param>
        /// <param name="eigenschaft">die Eigenschaft</param>
        /// <returns>Den Originalwert</returns>
        private string _ErmittleOriginalwert(string attribut, string eigenschaft)
        {
            // Precedence when reading a loaded article: the attribute value wins whenever it is
            // set, and the Ausfuehrung property is used only as a fallback. Both empty gives
            // string.Empty. Example: attribut "rot" and eigenschaft "blau" give "rot". Attribut ""
            // and eigenschaft "blau" give "blau".
            if (string.IsNullOrEmpty(eigenschaft) && string.IsNullOrEmpty(attribut))
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(eigenschaft) && string.IsNullOrEmpty(attribut))
            {
                return eigenschaft;
            }

            if (string.IsNullOrEmpty(eigenschaft) && !string.IsNullOrEmpty(attribut))
            {
                return attribut;
            }

            if (!string.IsNullOrEmpty(eigenschaft) && !string.IsNullOrEmpty(attribut))
            {
                return attribut;
            }

            return string.Empty;
        }

        /// <summary>
        /// Holt den zuletzt bearbeiteten Artikel
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <returns>Den zuletzt bearbeiteten Artikel</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override string HoleZuletztBearbeitetenArtikel(ServerParameter parameter)
        {
            return Mapper.HoleZuletztBearbeitetenArtikel(parameter);
        }

        /// <summary>
        /// Speichert den Artikel und bereitet die Rückgabe für ein ListenArtikel vor
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        /// <returns>Der ListenArtikel</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override ListenArtikel SpeichereArtikel(ServerParameter parameter, Artikel element)
        {
            FehlerObjekt fehlerObjekt = Speichere(parameter, element);

            // The list entry is built even when saving failed; the errors travel with it.
            return _InListenArtikelWandler.ErzeugeListenArtikel(element, fehlerObjekt);
        }

        /// <summary>
        /// Speichert den Artikel, ruft den Standardwert-Provider auf und aktualisiert die Preise der Bestellpositionen
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        /// <param name="offeneAuftragsPositionen">Die offenen Auftragspositione, die geupdated werden müssen</param>
        /// <returns>Den FehlerObjekt</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override FehlerObjekt SpeichereArtikelUndAktualisierePreiseDerBestellpositionen(ServerParameter parameter, Artikel element, IList<OffeneArtikelAuftragsPosition> offeneAuftragsPositionen)
        {
            return Speichere(parameter, element, offeneAuftragsPositionen);
        }

        /// <summary>
        /// Speichert den Artikel, ruft den Standardwert-Provider auf und aktualisiert die Preise der Bestellpositionen
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        /// <param name="offeneAuftragsPositionen">Die offenen Auftragspositione, die geupdated werden müssen</param>
        /// <returns>Den FehlerObjekt</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override FehlerObjekt Speichere(ServerParameter parameter, Artikel element, IList<OffeneArtikelAuftragsPosition> offeneAuftragsPositionen)
        {
            // _SpeicherePreise reads this field during the save, so it has to be set before
            // Speichere starts the transaction.
            _OffeneAuftragsPositionen = offeneAuftragsPositionen;

            return Speichere(parameter, element);
        }

        /// <summary>
        /// Speichert den Artikel inkl. der Änderungen in der Archivtabelle aaar_artikelaenderungen
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        /// <returns>der Fehler</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override FehlerObjekt SpeichereArtikelUndAendereungen(ServerParameter parameter, Artikel element)
        {
            _PruefeParameterFuerSpeichern(parameter, element);

            // Null arguments throw before the transaction starts. Errors returned from the
            // transaction are logged and then handed back, not thrown.
            FehlerObjekt fehlerObjekt = DbSession.FuehreInTransaktionAus(_SpeichereArtikelUndAendereungenInTransaktion(parameter, element));

            if (fehlerObjekt.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, fehlerObjekt.ToString(), parameter.UserId, "IPOS");
            }

            return fehlerObjekt;
        }

        /// <summary>
        /// Speichert den Artikel inkl. der Änderungen in der Archivtabelle aaar_artikelaenderungen
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        /// <returns>der Fehler</returns>
        protected Func<IDbZugriff, FehlerObjekt> _SpeichereArtikelUndAendereungenInTransaktion(ServerParameter parameter, Artikel element)
        {
            return dbZugriff => _SpeichereArtikelUndAendereungen(parameter, element, dbZugriff);
        }

        /// <summary>
        /// Speichert den Artikel inkl. der Änderungen in der Archivtabelle aaar_artikelaenderungen
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        /// <param name="dbZugriff">der DbZugriff</param>
        /// <returns>der Fehler</returns>
        private FehlerObjekt _SpeichereArtikelUndAendereungen(ServerParameter parameter, Artikel element, IDbZugriff dbZugriff)
        {
            _InitialisiereImplementationenMitDbZugriff(dbZugriff);

            var fehlerObjekt = new FehlerObjekt();

            // New articles have no stored original to compare against. Loading the original must
            // happen before the article is written, or the booking would compare the new values
            // with themselves.
            if (element.Status != ElementStatus.NeuAngelegt)
            {
                fehlerObjekt.AddRange(_AenderungsBucher.LadeOriginalartikel(parameter, element as Artikeldaten));
                if (fehlerObjekt.HatFehler())
                {
                    return fehlerObjekt;
                }
            }

            _NehmeArtikelAusAktion(parameter, element); // Bei Preisänderungen direkt aktiv, beim Speichern des Artikels aber automatisch in Aktion
            // Unlike _SpeichereInTransaktion, this path always writes the article, without
            // checking the change flags. It skips the MinMax check, EAN rows, assortments, minimum
            // order quantities and condition groups. It also does not copy the new key into prices
            // before _SpeicherePreise.
            fehlerObjekt = _SpeichereArtikel(parameter, element);

            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            // Preise updaten
            if (_EsWurdenArtikelpreiseGeaendert(element))
            {
                fehlerObjekt.AddRange(_SpeicherePreise(parameter, element));
            }

            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            // Attribute updaten
            if (_EsWurdenArtikelattributeGeandert(element))
            {
                // Attribute keys are set here only when attributes changed. For a new article this
                // must run after _SpeichereArtikel, which creates the key.
                _SetzeSchluesselFuerAttribute(parameter, element);

                fehlerObjekt = _SpeichereAttribute(parameter, element);
                if (fehlerObjekt.HatFehler())
                {
                    return fehlerObjekt;
                }
            }

            // Marktplätze updaten / setzen
            if (_EsWurdenArtikelMarktplaetzeGeaendert(element))
            {
                fehlerObjekt.AddRange(_SpeichereArtikelMarktplaetze(parameter, element));
            }

            fehlerObjekt.AddRange(_BucheArtikelAenderungen(parameter, element));

            return fehlerObjekt;
        }

        /// <summary>
        /// Nimmt den Artikel aus Aktion, wenn ein normaler Preis gespeichert werden soll
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        private void _NehmeArtikelAusAktion(ServerParameter parameter, Artikel element)
        {
            // Only when the price data asks for it is aaus_aktion cleared, before the article row
            // is written.
            if ((element.Artikelpreise != null) && element.Artikelpreise.PreisAusAktionNehmen)
            {
                _EntferneArtikelAusAktion(element);
            }
        }

        /// <summary>
        /// Entfernt den Artikel aus der Aktion wenn nötig
        /// </summary>
        /// <param name="artikel">Der Artikel</param>
        private void _EntferneArtikelAusAktion(Artikel artikel)
        {
            artikel.Ausfuehrung.aaus_aktion = null;
        }

        /// <summary>
        /// Speichert den Artikel
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        /// <returns>der FehlerObjekt</returns>
        public override FehlerObjekt Speichere(ServerParameter parameter, Artikel element)
        {
            _PruefeParameterFuerSpeichern(parameter, element);

            // Da die Zukunftspreise nun im Artikel angezeigt bzw. gespeichert werden, wird hier nochmals geprüft ob ein preis gerade in der Zukunft gültig ist und würde den Schalter zurrückstellen

            IList<DateTime> datumswerteDerZukuenftigenPreise = HoleAlleDatumswerteVonZukuenftigenPreisen(parameter, element.Ausfuehrung.aaus_key_agru, element.Ausfuehrung.aaus_key_aaus);
            // Future price dates are loaded first because future prices are shown and saved with
            // the article. The check works with an empty list if loading them failed, and a null
            // result from the checker counts as no error.
            var fehlerObjekt = _ArtikelPreisPruefer.KoennenDiePreisGespeichertWerden(parameter, element, datumswerteDerZukuenftigenPreise);

            if (fehlerObjekt != null && fehlerObjekt.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, fehlerObjekt.ToString(), parameter.UserId, "IPOS");
                return fehlerObjekt;
            }

            ElementStatus preisGespeichert = element.Status;

            // Status is read before the transaction because a successful _SpeichereInTransaktion
            // resets element.Status to Initialisiert. Only an article that came in as Bearbeitet
            // gets its label data refreshed afterwards. A new article does not, and neither does a
            // save that failed, because that returns earlier.
            fehlerObjekt = DbSession.FuehreInTransaktionAus(_SpeichereArtikelInTransaktion(parameter, element));

            if (fehlerObjekt.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, fehlerObjekt.ToString(), parameter.UserId, "IPOS");
                return fehlerObjekt;
            }

            if (preisGespeichert == ElementStatus.Bearbeitet)
            {
                fehlerObjekt.AddRange(_AktuallisiereEtikettendaten(parameter, element.Grunddaten.agru_key_agru));
            }

            return fehlerObjekt;
        }

        /// <summary>
        /// Speichert einen Mindestbestellmenge
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Mindestbestellmenge</param>
        /// <returns>den Fehler</returns>
        public FehlerObjekt SpeichereAmbm(ServerParameter parameter, Ambm element)
        {
            return _AmbmService.Speichere(parameter, element);
        }

        /// <summary>
        /// Löscht einen Mindestbestellmenge
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Mindestbestellmenge</param>
        /// <returns>den Fehler</returns>
        public FehlerObjekt LoescheAmbm(ServerParameter parameter, Ambm element)
        {
            return _AmbmService.Loesche(parameter, element);
        }

        /// <summary>
        /// Holt alle Mindestbestellmenge für den Artikel
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="keyAgru">der Artikelschlüssel</param>
        /// <param name="keyAaus">der Artikelschlüssel</param>
        /// <param name="keyLief">der Lieferantenschlüssel</param>
        /// <returns>die Mindestbestellmenge</returns>
        public IList<Ambm> HoleAmbms(ServerParameter parameter, int keyAgru, byte keyAaus, int keyLief)
        {
            // All three keys must match, so the result holds the quantities of one article variant
            // for one supplier.
            var filterkriterien = new List<Filterkriterium>
                                  {
                                      new Filterkriterium { Filtertyp = Filtertyp.SqlExtra, Operator = Operator.Gleich, Tabellenfeld = "ambm_key_agru", Wert = keyAgru },
                                      new Filterkriterium { Filtertyp = Filtertyp.SqlExtra, Operator = Operator.Gleich, Tabellenfeld = "ambm_key_aaus", Wert = keyAaus },
                                      new Filterkriterium { Filtertyp = Filtertyp.SqlExtra, Operator = Operator.Gleich, Tabellenfeld = "ambm_key_lief", Wert = keyLief },
                                  };

            return _AmbmService.HoleAlleFuerFilter(parameter, filterkriterien);
        }

        /// <summary>
        /// Aktualisiert die Etikettendaten für EP
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="keyAgru">der Artikelschlüssel</param>
        /// <returns>der Fehler</returns>
        private FehlerObjekt _AktuallisiereEtikettendaten(ServerParameter parameter, int keyAgru)
        {
            // With option 5064 switched off, no label data is touched, and an empty result is
            // returned.
            bool globalerSchalterFuerEtikettendatenAktualisieren = _OptiService.HoleBoolWert(parameter, 5064);

            if (!globalerSchalterFuerEtikettendatenAktualisieren)
            {
                return new FehlerObjekt();
            }

            return _EpEtikettendatenAktualisierer.AktualisiereFuerArtikel(parameter, keyAgru);
        }

        /// <summary>
        /// Spechrt den Artikel in einer Transaktion
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param> 
        /// <param name="element">Der Artikel</param>
        /// <returns>der FehlerObjekt</returns>
        protected Func<IDbZugriff, FehlerObjekt> _SpeichereArtikelInTransaktion(ServerParameter parameter, Artikel element)
        {
            return dbZugriff => _SpeichereInTransaktion(parameter, element, dbZugriff);
        }

        /// <summary>
        /// Prueft ob der Artikel vom Schuh gespeichert wurde und ein Bild dafuer vorhanden ist
        /// </summary>
        /// <param name="element">der Artikel</param>
        private void _PruefeObDerArtikelFuerSchuheDeMarkiertWerdenMuss(Artikel element)
        {
            if (element.Attribute != null)
            {
                // The flag is only ever set to true here, never cleared when the image id is
                // missing.
                if (element.Attribute.attr_bild_id.HasValue && !element.Grunddaten.agru_schaufensterartikel)
                {
                    element.Grunddaten.agru_schaufensterartikel = true;
                }
            }
        }

        /// <summary>
        /// Spechrt den Artikel 
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        /// <param name="dbZugriff">der DbZugriff</param>
        /// <returns>der Fehler</returns>
        private FehlerObjekt _SpeichereInTransaktion(ServerParameter parameter, Artikel element, IDbZugriff dbZugriff)
        {
            _InitialisiereImplementationenMitDbZugriff(dbZugriff);

            var fehlerObjekt = new FehlerObjekt();

            // Prüfe den MinMax-Idex
            _PruefMinMaxIndex(parameter, element);

            // Änderungsverwaltung-Grund laden
            if (element.Status != ElementStatus.NeuAngelegt)
            {
                fehlerObjekt.AddRange(_AenderungsBucher.LadeOriginalartikel(parameter, element as Artikeldaten));
            }

            // Fehlerprüfung, ob irgendwo ein Fehler aufgetreten ist
            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            // Artikel updaten / einfügen
            if (_EsWurdenArtikeldatenGeaendert(element))
            {
                _NehmeArtikelAusAktion(parameter, element); // Bei Preisänderungen direkt aktiv, beim Speichern des Artikels aber automatisch in Aktion
                fehlerObjekt.AddRange(_SpeichereArtikel(parameter, element));
            }

            if (fehlerObjekt.HatFehler())
            {
                // The article key is put into the result even on failure, so the caller always
                // receives agru_key_agru. For a new article whose save failed, this is whatever
                // key was generated before the failure.
                _TrageSchluesselEinIn(fehlerObjekt, element);

                return fehlerObjekt;
            }

            // Changes are booked right after the article row and before prices, attributes and the
            // rest, so a later error returns without those parts. Because this runs in one
            // transaction, DbSession decides whether the booking is kept.
            fehlerObjekt.AddRange(_BucheArtikelAenderungen(parameter, element));

            // Keys are copied into prices, attributes, EAN rows and assortments only after
            // _SpeichereArtikel has run. For a new article, _SetzeSchluesselFuerArtikel only
            // creates agru_key_agru during that call. Moving this step earlier would store
            // dependent rows with the old key, usually 0.
            _UebernehmeSchluesselDesArtikels(parameter, element);
            _TrageSchluesselEinIn(fehlerObjekt, element);

            // Fehlerprüfung
            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            // Preise updaten
            if (_EsWurdenArtikelpreiseGeaendert(element))
            {
                fehlerObjekt.AddRange(_SpeicherePreise(parameter, element));
            }

            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            // Attribute updaten
            if (_EsWurdenArtikelattributeGeandert(element))
            {
                fehlerObjekt.AddRange(_SpeichereAttribute(parameter, element));
            }

            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            // AEAN-Positionen updaten
            if (_EsWurdenAeanPositionenGeandert(element))
            {
                fehlerObjekt.AddRange(_SpeichereAeanGroessenliste(parameter, element));
            }

            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            // Übernehme Lieferantenrabatt in der neuen Rabattkalkulation
            if (element.Artikelpreise.RabattListe == null || !element.Artikelpreise.RabattListe.Any())
            {
                fehlerObjekt.AddRange(_UebernehmeRabatte(parameter, element));
            }

            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            // Artikelsortimentsposisionen updaten
            if (_EsWurdenArtikelsortimenteGeandert(element))
            {
                // From here on, errors from assortments, minimum order quantities, condition
                // groups and marketplaces are collected without an early return. All four run even
                // if an earlier one failed. The status is reset only when none of them failed.
                fehlerObjekt.AddRange(_SpeichereArtikelSortimente(parameter, element));
            }

            if (_EsWurdenArtikelMindestbestellmengeGeandert(element))
            {
                fehlerObjekt.AddRange(_SpeichereMindesbestellmenge(parameter, element));
            }

            // Artikel updaten
            if (_EsWurdenArtikelKonditionsgruppenGeandert(element))
            {
                fehlerObjekt.AddRange(_SpeichereKonditionsgruppen(parameter, element));
            }

            if (_EsWurdenArtikelMarktplaetzeGeaendert(element))
            {
                fehlerObjekt.AddRange(_SpeichereArtikelMarktplaetze(parameter, element));
            }

            if (!fehlerObjekt.HatFehler())
            {
                // The status goes back to Initialisiert only on full success. On error the element
                // keeps its status, so saving again repeats the new-article or edit logic.
                element.Status = ElementStatus.Initialisiert;
            }

            return fehlerObjekt;
        }

        /// <summary>
        /// Speichert die Konditionsgruppe
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        /// <returns>der Fehler</returns>
        private FehlerObjekt _SpeichereKonditionsgruppen(ServerParameter parameter, Artikel element)
        {
            // No list, an empty list, or all rows Initialisiert means nothing to save, and an
            // empty result is returned.
            if (element.Konditionensgruppen == null || !element.Konditionensgruppen.Any() || element.Konditionensgruppen.All(konditiongruppe => konditiongruppe.Status == ElementStatus.Initialisiert))
            {
                return new FehlerObjekt();
            }

            // Only new rows get the article key, which matters for a newly created article. The
            // whole list, unchanged rows included, is then passed to SpeichereListe.
            foreach (Akek akek in element.Konditionensgruppen.Where(akek => akek.Status == ElementStatus.NeuAngelegt))
            {
                akek.akek_key_agru = element.Grunddaten.agru_key_agru;
            }

            return _AkekService.SpeichereListe(parameter, element.Konditionensgruppen);
        }

        /// <summary>
        /// Speichert die Mindestbestellmenge
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        /// <returns>der Fehler</returns>
        private FehlerObjekt _SpeichereMindesbestellmenge(ServerParameter parameter, Artikel element)
        {
            // Without a supplier key or a quantity greater than 0, nothing is saved and no error
            // is reported. Example: ambm_mindest_menge 0 returns an empty FehlerObjekt.
            if (element.ArtikelMindestBestellMenge == null || element.ArtikelMindestBestellMenge.ambm_key_lief <= 0 || element.ArtikelMindestBestellMenge.ambm_mindest_menge <= 0)
            {
                return new FehlerObjekt();
            }

            return _AmbmService.Speichere(parameter, element.ArtikelMindestBestellMenge);
        }

        /// <summary>
        /// Prueft den MinMax-Index
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        private void _PruefMinMaxIndex(ServerParameter parameter, Artikel element)
        {
            if (_MinMaxPruefer.MussDerMinMaxIndexNichtGeprueftWerden(element))
            {
                return;
            }

            MinMaxIndex minMaxIndex = _AbesService.ErmittleMinMaxIndex(parameter, element.Ausfuehrung.aaus_key_agru, element.Ausfuehrung.aaus_key_aaus);

            // If the service reports neither bound, the article's indexes stay as they are.
            if (minMaxIndex.MaxIndex == null && minMaxIndex.MinIndex == null)
            {
                return;
            }

            // Both indexes are replaced by the checker's results, which may differ from what the
            // client sent.
            element.Ausfuehrung.aaus_min_index = _MinMaxPruefer.PruefeMinIndex(parameter, element, minMaxIndex);
            element.Ausfuehrung.aaus_max_index = _MinMaxPruefer.PruefeMaxIndex(parameter, element, minMaxIndex);
        }

        /// <summary>
        /// Bucht die Artikeländerungen in die Änderungstabelle
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        /// <returns>der FehlerObjekt</returns>
        private FehlerObjekt _BucheArtikelAenderungen(ServerParameter parameter, Artikel element)
        {
            // New articles have no original, so no change is booked.
            if (element.Status == ElementStatus.NeuAngelegt)
            {
                return new FehlerObjekt();
            }

            // Explicit change information is passed on when present; otherwise the booker works
            // from the loaded original alone.
            if (element.AenderungsInfo != null)
            {
                return _AenderungsBucher.Buche(parameter, element as Artikeldaten, element.AenderungsInfo);
            }

            return _AenderungsBucher.Buche(parameter, element as Artikeldaten);
        }

        /// <summary>
        /// Übernehmme die Lieferantenrabatte
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        /// <returns>der FehlerObjekt</returns>
        private FehlerObjekt _UebernehmeRabatte(ServerParameter parameter, Artikel element)
        {
            // Supplier discounts are taken over only for new articles. For existing ones this
            // returns an empty result.
            if (element.Status != ElementStatus.NeuAngelegt)
            {
                return new FehlerObjekt();
            }

            return _LieferantenRabattUebernehmer.UebernehmeLieferantenRabatt(parameter, element.Grunddaten.agru_key_lief, element.Grunddaten.agru_key_agru, element.Ausfuehrung.aaus_key_aaus);
        }

        /// <summary>
        /// Speichert das ArtikelSortiment
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        /// <returns>der FehlerObjekt</returns>
        private FehlerObjekt _SpeichereArtikelSortimente(ServerParameter parameter, Artikel element)
        {
            var fehlerObjekt = new FehlerObjekt();

            if (element.ArtikelSortimente == null)
            {
                return fehlerObjekt;
            }

            foreach (ArtikelSortiment kopf in element.ArtikelSortimente)
            {
                // Each result replaces the previous one, and the loop stops at the first error.
                // The caller therefore sees either the failing result or the last successful one.
                // A null list gives an empty result.
                fehlerObjekt = _SpeichereArtikelSortiment(parameter, kopf);

                if (fehlerObjekt.HatFehler())
                {
                    break;
                }
            }

            return fehlerObjekt;
        }

        /// <summary>
        /// Tägt den Schlüssel in den FehlerObjekt ein
        /// </summary>
        /// <param name="fehlerObjekt">Der FehlerObjekt</param>
        /// <param name="element">Der Artikel</param>
        private void _TrageSchluesselEinIn(FehlerObjekt fehlerObjekt, Artikel element)
        {
            // Invariant culture keeps the key free of culture-specific formatting, e.g. 12345
            // becomes "12345".
            fehlerObjekt.EingefuegterSchluessel = element.Grunddaten.agru_key_agru.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Pruefe ob die Parameter angegeben wurden
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikeldatum</param>
        private void _PruefeParameterFuerSpeichern(ServerParameter parameter, Artikel element)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
        }

        /// <summary>
        /// Initalisiert die Implementierungen mit dem DbZugriff
        /// </summary>
        /// <param name="dbZugriff">der Datenbankzugriff</param>
        private void _InitialisiereImplementationenMitDbZugriff(IDbZugriff dbZugriff)
        {
            // Every transaction rebinds the mapper and the services to the transaction's
            // IDbZugriff before any of them is used.
            Mapper.InitialisiereMapper(dbZugriff);
            _SchluesselGenerator.InitialisiereSchluesselGenerator(dbZugriff);
            _OptiService.InitialisiereImplementation(dbZugriff);
            _ArtikelpreiseService.InitialisiereImplementation(dbZugriff);
            _ArtikeldatenStandardwerteImplementation.Initialisiere(dbZugriff);
            _AttributeService.InitialisiereImplementation(dbZugriff);
            _AeanService.InitialisiereImplementation(dbZugriff);
            _LaufendeNummerErmittler.InitialisiereImplementation(dbZugriff);
            _ArtikelSortimentService.InitialisiereImplementation(dbZugriff);
            _BildpfadOrganisator.InitialisiereImplementation(dbZugriff);
            _LieferantenRabattUebernehmer.InitialisiereImplementation(dbZugriff);
            _DispoPreisAngleicher.InitialisiereDispoPreisAktualisierer(dbZugriff);
            _AenderungsBucher.InitialisiereBucher(dbZugriff);
            _AbesService.InitialisiereImplementation(dbZugriff);
            _FedasGeschlechtZuordner.InitialisiereImplementation(dbZugriff);
            _ArtikelnummerPruefer.Initialisiere(dbZugriff);
            _AmbmService.InitialisiereImplementation(dbZugriff);
            _AkekService.InitialisiereImplementation(dbZugriff);
            _AmplService.InitialisiereImplementation(dbZugriff);            
        }

        /// <summary>
        /// Prueft ob die Artikelattribute geaendert wurden
        /// </summary>
        /// <param name="element">der Artikel</param>
        /// <returns>ob sie gaendert wurden</returns>
        private bool _EsWurdenArtikeldatenGeaendert(Artikel element)
        {
            // A single true flag among data, master data, Ausfuehrung and attributes is enough to
            // write the whole article through _SpeichereArtikel. A change to attributes alone
            // therefore also rewrites the article row.
            return element != null &&
                (element.EsWurdenArtikeldatenGeaendert() ||
                element.EsWurdenArtikelgrunddatenGeaendert() ||
                element.EsWurdenAusfuehrungGeandert() ||
                element.EsWurdenArtikelattributeGeandert());
        }

        /// <summary>
        /// Prueft ob die Artikelpreise geaendert wurden
        /// </summary>
        /// <param name="element">der Artikel</param>
        /// <returns>ob sie gaendert wurden</returns>
        private bool _EsWurdenArtikelpreiseGeaendert(Artikel element)
        {
            return element != null && element.EsWurdenArtikelpreiseGeaendert();
        }

        /// <summary>
        /// Prueft ob die Attribute geaendert wurden
        /// </summary>
        /// <param name="element">der Artikel</param>
        /// <returns>ob sie gaendert wurden</returns>
        private bool _EsWurdenArtikelattributeGeandert(Artikel element)
        {
            return element != null && element.EsWurdenArtikelattributeGeandert();
        }

        /// <summary>
        /// Prueft eob die Aeanposition geaendert wurden
        /// </summary>
        /// <param name="element">der Artikel</param>
        /// <returns>ob sie gaendert wurden</returns>
        private bool _EsWurdenAeanPositionenGeandert(Artikel element)
        {
            return element != null && element.EsWurdenAeanPositionenGeandert();
        }

        /// <summary>
        /// Prueft ob der Artikelsortiment geaendert wurden
        /// </summary>
        /// <param name="element">der Artikel</param>
        /// <returns>ob sie gaendert wurden</returns>
        private bool _EsWurdenArtikelsortimenteGeandert(Artikel element)
        {
            return element != null && element.EsWurdenArtikelsortimenteGeandert();
        }

        /// <summary>
        /// Prueft ob die Mindestbestellmenge geändert wurden
        /// </summary>
        /// <param name="element">der Artikel</param>
        /// <returns>ob sie gaendert wurden</returns>
        private bool _EsWurdenArtikelMindestbestellmengeGeandert(Artikel element)
        {
            return element != null && element.EsWurdenArtikelMindestbestellmengeGeaendert();
        }

        /// <summary>
        /// Prueft ob die Konditionsgruppen geändert wurden
        /// </summary>
        /// <param name="element">der Artikel</param>
        /// <returns>ob sie gaendert wurden</returns>
        private bool _EsWurdenArtikelKonditionsgruppenGeandert(Artikel element)
        {
            return element != null && element.EsWurdenArtikelKonditionsgruppenGeaendert();
        }

        /// <summary>
        /// Speichert den Artikel
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        /// <returns>der FehlerObjekt</returns>
        private FehlerObjekt _SpeichereArtikel(ServerParameter parameter, Artikel element)
        {
            // The running number is assigned before the article number check, so the check sees
            // the final number.
            _StelleEindeutigeArtikelnummerSicher(parameter, element);

            FehlerObjekt fehlerObjekt = _PruefeArtikelnummer(parameter, element);
            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            // Missing values and, for new articles, keys are set before the standard values. The
            // standard value provider therefore works on an article that already has mandant, key
            // and edit stamps.
            _SetzeFehlendeWerte(parameter, element);

            _LadeStandardwerteProvider(parameter, element);
            // This runs after the standard values, so property fields mirror attributes that the
            // provider may have changed.
            _KorrigiereOriginalwerte(element);

            // The image is created before the mapper save because
            // _PruefeObDerArtikelFuerSchuheDeMarkiertWerdenMuss may set agru_schaufensterartikel.
            // That change must be written in the same save.
            _ErzeugeArtikelBild(parameter, element);

            _FedasGeschlechtZuordner.OrdneZu(parameter, element as Artikeldaten);

            Mapper.Speichere(parameter, element);

            // Errors from Mapper.Speichere are read from Mapper.AktuelleFehlermeldungen, not from
            // a return value. Null means no errors.
            return _ErmittleFehlerBeimArtikelSpeichern();
        }

        /// <summary>
        /// Prueft die Artikelnummer
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        /// <returns>die Fehler</returns>
        private FehlerObjekt _PruefeArtikelnummer(ServerParameter parameter, Artikel element)
        {
            return _ArtikelnummerPruefer.Pruefe(parameter, element);
        }

        /// <summary>
        /// Erzeugt das Artikelbild für ein schuh
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        private void _ErzeugeArtikelBild(ServerParameter parameter, Artikel element)
        {
            _ArtikelbildErzeuger.ErzeugeArtikelbild(parameter, element, _BildpfadOrganisator);

            _PruefeObDerArtikelFuerSchuheDeMarkiertWerdenMuss(element);
        }

        /// <summary>
        /// Korrigiert die Originalwerte für den Artikel
        /// </summary>
        /// <param name="element">Der Artikel</param>
        private void _KorrigiereOriginalwerte(Artikel element)
        {
            if (element.Attribute == (Attr)null)
            {
                return;
            }

            // Here the attribute values override the property fields unconditionally. An empty
            // colour or material in the attributes empties aaus_eigenschaft1/2, whereas
            // _ErmittleOriginalwert on load would have kept the property value.
            element.Ausfuehrung.aaus_eigenschaft1 = element.Attribute.attr_farb_bez;
            element.Ausfuehrung.aaus_eigenschaft2 = element.Attribute.attr_matr_bez;
        }

        /// <summary>
        /// Stell sicher, dass der Schlüssel nicht doppelt ist
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">Der Artikel</param>
        private void _StelleEindeutigeArtikelnummerSicher(ServerParameter parameter, Artikel element)
        {
            _LaufendeNummerErmittler.SetzeDieLaufendeNummerFuerArtikel(parameter, element);
        }

        /// <summary>
        /// Setzt die Schlüssel in den abhängigen Artikeln
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        private void _UebernehmeSchluesselDesArtikels(ServerParameter parameter, Artikel element)
        {
            _SetzeSchluesselFuerPreise(parameter, element);
            _SetzeSchluesselFuerAttribute(parameter, element);
            _SetzeSchluesselFuerAeanGroessenListe(element);
            _SetzeSchluesselFuerArtikelSortimente(element);
        }

        /// <summary>
        /// Setzt den Schlüssel in den Artikelsortimenten
        /// </summary>
        /// <param name="element">Der Artikel</param>
        private void _SetzeSchluesselFuerArtikelSortimente(Artikel element)
        {
            // Assortment keys are set only when assortments changed. EAN keys above are set for
            // every row regardless.
            if (!_EsWurdenArtikelsortimenteGeandert(element))
            {
                return;
            }

            foreach (ArtikelSortiment artikelSortiment in element.ArtikelSortimente)
            {
                _SetzeSchluesselFuerArtikelsortiment(artikelSortiment, element);
            }
        }

        /// <summary>
        /// Setzt den Schlüssel in den ArtikelSortiment
        /// </summary>
        /// <param name="artikelSortiment">Das Artikelsortiment</param>
        /// <param name="element">Der Artikel</param>
        private void _SetzeSchluesselFuerArtikelsortiment(ArtikelSortiment artikelSortiment, Artikel element)
        {
            artikelSortiment.Kopf.afsk_key_agru = element.Grunddaten.agru_key_agru;
            artikelSortiment.Kopf.afsk_key_aaus = element.Ausfuehrung.aaus_key_aaus;

            _SetzeSchluesselFuerArtikelSortimentPositionen(artikelSortiment.Positionen, element);
        }

        /// <summary>
        /// Setzt den SChlüssel in den ArtikelsortimentsPositionen
        /// </summary>
        /// <param name="positionen">Die Positionen</param>
        /// <param name="element">Der Artikel</param>
        private void _SetzeSchluesselFuerArtikelSortimentPositionen(IEnumerable<Afsg> positionen, Artikel element)
        {
            foreach (Afsg afsg in positionen)
            {
                afsg.afsg_key_agru = element.Grunddaten.agru_key_agru;
                afsg.afsg_key_aaus = element.Ausfuehrung.aaus_key_aaus;
            }
        }

        /// <summary>
        /// Ermittelt die Fehler beim Artikel speichern
        /// </summary>
        /// <returns>der Fehler</returns>
        private FehlerObjekt _ErmittleFehlerBeimArtikelSpeichern()
        {
            // StandardwerteIgnorieren applies to one mapper save only and is switched off again
            // after each one.
            StandardwerteIgnorieren = false;
            return Mapper.AktuelleFehlermeldungen ?? new FehlerObjekt();
        }

        /// <summary>
        /// Speichert den Preis
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        /// <returns>der FehlerObjekt</returns>
        private FehlerObjekt _SpeicherePreise(ServerParameter parameter, Artikel element)
        {
            // The dispo prices are adjusted before the article prices are stored, using the list
            // set by Speichere(parameter, element, offeneAuftragsPositionen), which may be null.
            // An error here stops the price save.
            FehlerObjekt fehlerObjekt = _DispoPreisAngleicher.PassePreisAnFuer(parameter, element, _OffeneAuftragsPositionen);

            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            // With PreiseNichtSpeichern set, only the dispo adjustment takes place, and its result
            // is returned.
            if (!element.Artikelpreise.PreiseNichtSpeichern)
            {
                return _ArtikelpreiseService.Speichere(parameter, element.Artikelpreise);
            }

            return fehlerObjekt;
        }

        /// <summary>
        /// Setzt den Schlüssel des Preises, weil der Schlüssel noch nicht in der Oberfläche vorhanden ist
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        private void _SetzeSchluesselFuerPreise(ServerParameter parameter, Artikel element)
        {
            if (element.Artikelpreise == null)
            {
                return;
            }

            // Preise is iterated without a null check; only Artikelpreise itself is checked.
            foreach (PreisPosition pos in element.Artikelpreise.Preise)
            {
                _SetzeSchluesselFuerPreisPosition(parameter, element, pos);
            }
        }

        /// <summary>
        /// Setzt den Schlüssel in der Preiszeile
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        /// <param name="pos">Die PreisPosition</param>
        private void _SetzeSchluesselFuerPreisPosition(ServerParameter parameter, Artikel element, PreisPosition pos)
        {
            pos.Ek.arek_mandant = element.Grunddaten.agru_mandant;
            pos.Ek.arek_key_agru = element.Grunddaten.agru_key_agru;
            pos.Ek.arek_key_aaus = element.Ausfuehrung.aaus_key_aaus;
            pos.Ek.arek_editor = parameter.Editor;
            // DateTime.Now is read per row and per EK/VK. Price stamps can differ slightly from
            // each other and from agru_editdat.
            pos.Ek.arek_editdat = DateTime.Now;

            pos.Vk.arvk_mandant = element.Grunddaten.agru_mandant;
            pos.Vk.arvk_key_agru = element.Grunddaten.agru_key_agru;
            pos.Vk.arvk_key_aaus = element.Ausfuehrung.aaus_key_aaus;
            pos.Vk.arvk_editor = parameter.Editor;
            pos.Vk.arvk_editdat = DateTime.Now;
        }

        /// <summary>
        /// Speichert das Attribut
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        /// <returns>der FehlerObjekt</returns>
        private FehlerObjekt _SpeichereAttribute(ServerParameter parameter, Artikel element)
        {
            if (element.Attribute != (Attr)null)
            {
                return _AttributeService.Speichere(parameter, element.Attribute);
            }

            return new FehlerObjekt();
        }

        /// <summary>
        /// Setzt den Schlüssel des Attributes, weil der Artikelschlüssel zu beginn noch nicht da ist
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        private void _SetzeSchluesselFuerAttribute(ServerParameter parameter, Artikel element)
        {
            if (element.Attribute == (Attr)null)
            {
                return;
            }

            // attr_key_agru 0 means this attribute row was never stored. It is marked NeuAngelegt
            // before the key is overwritten below, because afterwards that test is no longer
            // possible.
            if (element.Attribute.attr_key_agru == 0)
            {
                element.Attribute.Status = ElementStatus.NeuAngelegt;
            }

            element.Attribute.attr_mandant = element.Grunddaten.agru_mandant;
            element.Attribute.attr_key_agru = element.Grunddaten.agru_key_agru;
            element.Attribute.attr_key_aaus = element.Ausfuehrung.aaus_key_aaus;
            element.Attribute.attr_editor = parameter.Editor;
            // The attribute takes agru_editdat rather than DateTime.Now, so it matches the
            // article's edit stamp.
            element.Attribute.attr_editdat = element.Grunddaten.agru_editdat;
        }

        /// <summary>
        /// Speichert das Artikelsortiment
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="sortiment">der Artikel</param>
        /// <returns>der FehlerObjekt</returns>
        private FehlerObjekt _SpeichereArtikelSortiment(ServerParameter parameter, ArtikelSortiment sortiment)
        {
            return _ArtikelSortimentService.SpeichereArtikelSortimentInBestehenderTransaktion(parameter, sortiment);
        }

        /// <summary>
        /// Speichert die AEAnGrössenliste
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        /// <returns>der FehlerObjekt</returns>
        private FehlerObjekt _SpeichereAeanGroessenliste(ServerParameter parameter, Artikel element)
        {
            // Stops at the first failing EAN row and returns only its errors. Rows before it were
            // already passed to the service.
            foreach (Aean aeanPos in element.AeanGroessenListe)
            {
                FehlerObjekt fehlerObjekt = _SpeichereAeanPositionen(parameter, aeanPos);

                if (fehlerObjekt.HatFehler())
                {
                    return fehlerObjekt;
                }
            }

            return new FehlerObjekt();
        }

        /// <summary>
        /// Speichert die Aeanpositionen
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="pos">der Artikel</param>
        /// <returns>der FehlerObjekt</returns>
        private FehlerObjekt _SpeichereAeanPositionen(ServerParameter parameter, Aean pos)
        {
            return _AeanService.Speichere(parameter, pos);
        }

        /// <summary>
        /// Setzt den Schlüssel in der Aean-Positionen
        /// </summary>
        /// <param name="element">der Artikel</param>
        private void _SetzeSchluesselFuerAeanGroessenListe(Artikel element)
        {
            if (element.AeanGroessenListe == null)
            {
                return;
            }

            foreach (Aean aeanPos in element.AeanGroessenListe)
            {
                _SetzeSchluesselFuerAeanPosition(element, aeanPos);
            }
        }

        /// <summary>
        /// Setzt den Schlüssel in der AeanPosition
        /// </summary>
        /// <param name="element">der Artikel</param>
        /// <param name="pos">Die AeanPosition</param>
        private void _SetzeSchluesselFuerAeanPosition(Artikel element, Aean pos)
        {
            pos.aean_mandant = element.Grunddaten.agru_mandant;
            pos.aean_key_agru = element.Grunddaten.agru_key_agru;
            pos.aean_key_aaus = element.Ausfuehrung.aaus_key_aaus;
            pos.aean_editdat = element.Grunddaten.agru_editdat;
        }

        /// <summary>
        /// Setzt alle fehlenden Werte für den Artikel
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        private void _SetzeFehlendeWerte(ServerParameter parameter, Artikel element)
        {
            // One timestamp is shared by master data, Ausfuehrung and minimum order quantity.
            // Attributes and EAN rows later copy agru_editdat, so they carry the same value.
            var editdat = DateTime.Now;

            // Keys and creation date are generated only when Grunddaten itself is NeuAngelegt, not
            // when element.Status is. An existing article keeps its keys and anlagedatum.
            if (element.Grunddaten.Status == ElementStatus.NeuAngelegt)
            {
                _SetzeSchluesselFuerArtikel(parameter, element);
                _SetzeAnlagedatum(element, editdat);
            }

            // agru_bez and agru_limod are overwritten from agru_libez on every save. Edits made
            // directly to those two fields are lost.
            element.Grunddaten.agru_bez = element.Grunddaten.agru_libez;
            element.Grunddaten.agru_limod = element.Grunddaten.agru_libez;

            element.Grunddaten.agru_editor = parameter.Editor;
            element.Grunddaten.agru_editdat = editdat;

            element.Ausfuehrung.aaus_editor = parameter.Editor;
            element.Ausfuehrung.aaus_editdat = editdat;

            // ArtikelMindestBestellMenge must be set here; a null throws NullReferenceException
            // before anything is written.
            element.ArtikelMindestBestellMenge.ambm_editor = parameter.Editor;
            element.ArtikelMindestBestellMenge.ambm_editdat = editdat;
        }

        /// <summary>
        /// Setzt den Schlüssel für einen Artikel
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        private void _SetzeSchluesselFuerArtikel(ServerParameter parameter, Artikel element)
        {
            element.Grunddaten.agru_mandant = parameter.Mandant;
            // Article key and matchcode come from two separate key sequences, so they are not
            // expected to be equal.
            element.Grunddaten.agru_key_agru = _SchluesselGenerator.ErstelleSchluessel(parameter, GlobaleDefinitionen.Konstanten.TableAgru);
            element.Grunddaten.agru_matchcode = _SchluesselGenerator.ErstelleSchluessel(parameter, GlobaleDefinitionen.Konstanten.TableAgmc);

            element.Ausfuehrung.aaus_mandant = parameter.Mandant;
            element.Ausfuehrung.aaus_key_agru = element.Grunddaten.agru_key_agru;
            // A new article always gets Ausfuehrung key 1 (_DefaultKeyAaus). The minimum order
            // quantity row below takes the same value.
            element.Ausfuehrung.aaus_key_aaus = _DefaultKeyAaus;

            element.ArtikelMindestBestellMenge.ambm_mandant = parameter.Mandant;
            element.ArtikelMindestBestellMenge.ambm_key_agru = element.Grunddaten.agru_key_agru;
            element.ArtikelMindestBestellMenge.ambm_key_aaus = element.Ausfuehrung.aaus_key_aaus;
        }

        /// <summary>
        /// Setzt das Anlagedatum
        /// </summary>
        /// <param name="element">der Artikel</param>
        /// <param name="editdat">das Änderungsdatum</param>
        private void _SetzeAnlagedatum(Artikel element, DateTime editdat)
        {
            element.Grunddaten.agru_anlagedatum = editdat;
            element.Ausfuehrung.aaus_anlagedatum = editdat;
        }

        /// <summary>
        /// Ruft den Standard Provider mit den gesetzt Werten auf
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="element">der Artikel</param>
        private void _LadeStandardwerteProvider(ServerParameter parameter, Artikel element)
        {
            var artikeldaten = element as Artikeldaten;

            // Standard values are applied only to Artikeldaten, and not while
            // StandardwerteIgnorieren is set.
            if ((artikeldaten == null) || StandardwerteIgnorieren)
            {
                return;
            }

            _ArtikeldatenStandardwerteImplementation.SetzeStandardwerte(parameter, artikeldaten, artikelWirdGespeichert: true);
        }

        /// <summary>
        /// Kopiert den Artikel
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="artikeldaten">der Artikel</param>
        /// <returns>der kopierte Artikel</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override int KopiereArtikel(ServerParameter parameter, Artikeldaten artikeldaten)
        {
            try
            {
                // The source key is read before copying so the shop data can be copied from the
                // original article to the new key.
                var quellschluessel = artikeldaten.Grunddaten.agru_key_agru;
                // Option 543 decides whether the product image is copied along.
                bool globalerSchalterForKopierenProduktbild = _OptiService.HoleBoolWert(parameter, 543);

                Artikeldaten kopierterArtikel = _ArtikelKopierer.Kopiere(parameter, artikeldaten, globalerSchalterForKopierenProduktbild);
                // The copy is saved in its own transaction through Speichere. The shop data copy
                // below runs outside it, so when the shop copy fails the saved copy remains, yet 0
                // is returned.
                var fehlerObjekt = Speichere(parameter, kopierterArtikel);

                if (!fehlerObjekt.HatFehler())
                {
                    fehlerObjekt = _ShopDatenService.KopierenFuer(parameter, quellschluessel, kopierterArtikel.Grunddaten.agru_key_agru);
                }

                // 0 signals failure to the caller. Exceptions are logged and also end in 0.
                return fehlerObjekt.HatFehler() ? 0 : kopierterArtikel.Grunddaten.agru_key_agru;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter.UserId, "IPOS");

                return 0;
            }
        }

        /// <summary>
        /// Kopiert den Artikel mit den Dispos
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="artikeldaten">der Artikel</param>
        /// <param name="dispoInfo">die Informationen für die Dispo</param>
        /// <returns>der kopierte Artikel</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override int KopiereArtikelMitDispos(ServerParameter parameter, Artikeldaten artikeldaten, DispoInfo dispoInfo)
        {
            var quellschluessel = artikeldaten.Grunddaten.agru_key_agru;

            int zielschluessel = KopiereArtikel(parameter, artikeldaten);

            // Without a copied article, the dispos are not copied.
            if (zielschluessel == 0)
            {
                return zielschluessel;
            }

            // The dispo copier's outcome does not change the returned key.
            _DispoKopierer.KopiereFuer(parameter, quellschluessel, artikeldaten, dispoInfo);

            return zielschluessel;
        }

        /// <summary>
        /// Löscht den Artikel
        /// </summary>
        /// <param name="parameter">Die Serverparameter</param>
        /// <param name="agruKeyAgru">der Artikelschlüssel</param>
        /// <returns>der Fehler</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override FehlerObjekt LoescheArtikel(ServerParameter parameter, int agruKeyAgru)
        {
            return _ArtikelLoescher.Loesche(parameter, agruKeyAgru);
        }

        /// <summary>
        /// Holt alle Datumswerte von den zukünftigen Preisen
        /// </summary>
        /// <param name="serverparameter">Der Serverparameters</param>
        /// <param name="keyAgru">Der Agru-Key des Artikels</param>
        /// <param name="keyAaus">Der Aaus-Key des Artikels</param>
        /// <returns>Eine Liste der DateTime</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override IList<DateTime> HoleAlleDatumswerteVonZukuenftigenPreisen(ServerParameter serverparameter, int keyAgru, byte keyAaus)
        {
            try
            {
                return _ArtikelpreiseService.HoleAlleDatumswerteVonZukuenftigenPreisen(serverparameter, keyAgru, keyAaus);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into an empty list. A caller cannot tell "no
                // future prices" from a failed query.
                LogSchreiber.SchreibeException(ex, serverparameter != null ? string.IsNullOrEmpty(serverparameter.UserId) ? string.Empty : serverparameter.UserId : string.Empty, "IPOS");
                return new List<DateTime>();
            }
        }

        /// <summary>
        /// Ermittelt, ob sich die Marktplätze des Artikels geändert haben und gespeichert werden müssen
        /// </summary>
        /// <param name="element">Der Artikel</param>
        /// <returns>Ob Marktplätze für den Artikel geändert wurden</returns>
        private bool _EsWurdenArtikelMarktplaetzeGeaendert(Artikel element)
        {
            // Null entries are ignored. Any entry that is not Initialisiert counts as a change.
            return element.Marktplaetze != null && element.Marktplaetze.Any(marktplatz => marktplatz != null && marktplatz.Status != ElementStatus.Initialisiert);
        }

        /// <summary>
        /// Speichert die Marktplätze für den Artikel ab
        /// </summary>
        /// <param name="parameter">Der ServerParameter</param>
        /// <param name="element">Der Artikel</param>
        /// <returns>Ein FehlerObjekt</returns>
        private FehlerObjekt _SpeichereArtikelMarktplaetze(ServerParameter parameter, Artikel element)
        {
            ObservableCollection<Ampl> amplsBisherGespeichert = _AmplService.HoleAlleFuerFilter(parameter, _ErstelleFilterFuerMarktplaetze(element.Grunddaten.agru_key_agru, element.Ausfuehrung.aaus_key_aaus));

            var ampls = new List<Ampl>();

            foreach (Marktplatz marktplatz in element.Marktplaetze)
            {
                Ampl ampl = _ErmittleAmplZumSpeichern(parameter, marktplatz, element.Grunddaten.agru_key_agru, element.Ausfuehrung.aaus_key_aaus, amplsBisherGespeichert);

                if (ampl != null)
                {
                    ampls.Add(ampl);
                }
            }

            // The list also contains unchanged Ampl rows with status Initialisiert, not only
            // inserts and deletions.
            return _AmplService.SpeichereListe(parameter, ampls);
        }

        /// <summary>
        /// Ermittelt den Ampl, welcher gespeichert werden muss
        /// </summary>
        /// <param name="parameter">Der Serverparameter</param>
        /// <param name="mapl">Der Mandantenplatz</param>
        /// <param name="keyAgru">Der Artikelschlüssel (agru)</param>
        /// <param name="keyAaus">Der Sortierschlüssel (aaus)</param>
        /// <param name="amplsBisherGespeichert">Die Ampl die bereits auf dem Server gespeichert sind</param>
        /// <returns>Den Artikelmarktplatz, welcher gespeichert werden muss</returns>
        private Ampl _ErmittleAmplZumSpeichern(ServerParameter parameter, Mapl mapl, int keyAgru, byte keyAaus, IReadOnlyCollection<Ampl> amplsBisherGespeichert)
        {
            // Rules per marketplace. An unchanged, active one that is already stored is passed on
            // with status Initialisiert. An edited, inactive one that is stored is marked
            // Geloescht. An edited or new active one that is not stored yet becomes a new Ampl.
            // Every other case, for example inactive and never stored, yields null and is not
            // sent.
            if (mapl.Status == ElementStatus.Initialisiert && mapl.mapl_aktiv && _IstAmplVorhanden(amplsBisherGespeichert, parameter.Mandant, keyAgru, keyAaus, mapl.mapl_key_mapl))
            {
                Ampl ampl = _ErmittleAmpl(amplsBisherGespeichert, parameter.Mandant, keyAgru, keyAaus, mapl.mapl_key_mapl, ElementStatus.Initialisiert);

                if (ampl != null)
                {
                    return ampl;
                }
            }

            if (mapl.Status == ElementStatus.Bearbeitet && !mapl.mapl_aktiv && _IstAmplVorhanden(amplsBisherGespeichert, parameter.Mandant, keyAgru, keyAaus, mapl.mapl_key_mapl))
            {
                Ampl ampl = _ErmittleAmpl(amplsBisherGespeichert, parameter.Mandant, keyAgru, keyAaus, mapl.mapl_key_mapl, ElementStatus.Geloescht);

                if (ampl != null)
                {
                    return ampl;
                }
            }

            if (mapl.Status == ElementStatus.Bearbeitet || mapl.Status == ElementStatus.NeuAngelegt)
            {
                if (mapl.mapl_aktiv && !_IstAmplVorhanden(amplsBisherGespeichert, parameter.Mandant, keyAgru, keyAaus, mapl.mapl_key_mapl))
                {
                    return new Ampl { ampl_mandant = parameter.Mandant, ampl_key_agru = keyAgru, ampl_key_aaus = keyAaus, ampl_key_mapl = mapl.mapl_key_mapl, Status = ElementStatus.NeuAngelegt };
                }
            }

            return null;
        }

        /// <summary>
        /// Erstellt den Filter für Artikelmarkplätze
        /// </summary>
        /// <param name="keyAgru">Der Schlüssel für den Artikelstamm</param>
        /// <param name="keyAaus">Der Schlüssel für die Ausführung im Artikel</param>
        /// <returns>Die Filterkriterien für Artikelmarktplätze</returns>
        private IList<Filterkriterium> _ErstelleFilterFuerMarktplaetze(int keyAgru, byte keyAaus)
        {
            return new List<Filterkriterium>
            {
                new Filterkriterium { Filtertyp = Filtertyp.SqlExtra, Operator = Operator.Gleich, Tabellenfeld = "ampl_key_agru", Wert = keyAgru },
                new Filterkriterium { Filtertyp = Filtertyp.SqlExtra, Operator = Operator.Gleich, Tabellenfeld = "ampl_key_aaus", Wert = keyAaus },
            };
        }

        /// <summary>
        /// Ermittelt, ob sich schon ein Artikelmarktplatz auf dem Server für den aktuellen Artikel befindet
        /// </summary>
        /// <param name="amplsBisherGespeichert">Die Artikelmarktplätze auf dem Server</param>
        /// <param name="mandant">Der Mandant</param>
        /// <param name="keyAgru">Der Artikelschlüssel (agru)</param>
        /// <param name="keyAaus">Der Sortierschlüssel</param>
        /// <param name="keyMapl">Der Marktplatzschlüssel</param>
        /// <returns>Ob der Artikelmarktplatz bereits gespeichert ist</returns>
        private bool _IstAmplVorhanden(IEnumerable<Ampl> amplsBisherGespeichert, short mandant, int keyAgru, byte keyAaus, int keyMapl)
        {
            // The database filter uses only agru and aaus. Mandant and marketplace key are matched
            // here in memory.
            return amplsBisherGespeichert != null && amplsBisherGespeichert.Any(x => x.ampl_mandant == mandant && x.ampl_key_agru == keyAgru && x.ampl_key_aaus == keyAaus && x.ampl_key_mapl == keyMapl);
        }

        /// <summary>
        /// Ermittelt die Ampl anhand der übergebenen Werte
        /// </summary>
        /// <param name="amplsBisherGespeichert">Die bereits gespeicherten Ampl</param>
        /// <param name="mandant">Der Mandant</param>
        /// <param name="keyAgru">Der Artikelschlüssel (agru)</param>
        /// <param name="keyAaus">Der Sortierschlüssel</param>
        /// <param name="keyMapl">Der Marktplatzschlüssel</param>
        /// <param name="status">Der Status, welcher der Ampl zugewiesen werden soll</param>
        /// <returns>Den gefundenen Artikelmarktplatz</returns>
        private Ampl _ErmittleAmpl(IEnumerable<Ampl> amplsBisherGespeichert, short mandant, int keyAgru, byte keyAaus, int keyMapl, ElementStatus status)
        {
            if (amplsBisherGespeichert == null)
            {
                return null;
            }

            Ampl ampl = amplsBisherGespeichert.FirstOrDefault(x => x.ampl_mandant == mandant && x.ampl_key_agru == keyAgru && x.ampl_key_aaus == keyAaus && x.ampl_key_mapl == keyMapl);

            if (ampl != null)
            {
                // The status is set on the object from the stored list itself, so that object's
                // status changes too.
                ampl.Status = status;

                return ampl;
            }

            return null;
        }
    }
}
