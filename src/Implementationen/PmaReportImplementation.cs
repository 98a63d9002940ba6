using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace Implementationen
{
    /// <summary>
    /// Implementation des IPmaReportService zum Erstellen des Aktions Auszeichnungslisten Reports.
    /// </summary>
    public class PmaReportImplementation : ImplementationenBasis<PmaArtikellisteReportPosition, IPmaArtikellisteReportMapper>, IPmaReportService
    {
        // Deklaration Services
        protected IMandService _MandService;
        protected IBenuService _BenuService;
        protected IPmakService _PmakService;
        protected IOptiService _OptiService;

        // Spezialmethoden Services
        private readonly IArtikelbildService _BildService;
        private readonly IPmaReportArtikelGruppierer _ArtikelGruppierer;
        private readonly IAusfuehrerPmaReportAktionArtikelHoler _AusfuehrerPmaReportAktionArtikelHoler;

        // Ressourcen für die Texte im Report
        private WinWaResourcenManager _ResourcenManager;

        /// <summary>
        /// Standard-Konstruktor, der den Standard-Mapper nutzt.
        /// </summary>
        public PmaReportImplementation() : this(new PmaArtikellisteReportMapper())
        {
        }

        /// <summary>
        /// Konstruktor der Implementation.
        /// </summary>
        /// <param name="mapper">Der Mapper der Artikelliste zum Report erstellt.</param>
        public PmaReportImplementation(IPmaArtikellisteReportMapper mapper)
            : this(mapper, new MandImplementation(), new BenuImplementation(), new PmakImplementation(), new OptiImplementation(),
                new ArtikelbildImplementation(), new AusfuehrerPmaReportAktionArtikelHoler(), new PmaReportArtikelGruppierer())
        {
        }

        /// <summary>
        /// Konstruktor, mit dem alle benutzten Services übergeben werden können, z.B. im Unit-Test.
        /// </summary>
        /// <param name="mapper">Der benutzte Mapper.</param>
        /// <param name="mandService">Der MandantenService.</param>
        /// <param name="benuService">Der BenutzerService.</param>
        /// <param name="pmakService">Der PmakService.</param>
        /// <param name="optiService">Der OptionenService.</param>
        /// <param name="bildService">Der Bild Service.</param>
        /// <param name="ausfuehrerPmaReportAktionArtikelHoler">Der Holer Service für die Grunddaten.</param>
        /// <param name="artikelGruppierer">Die Artikelgruppierung für die Summen als einheitliches Objekt.</param>
        public PmaReportImplementation(IPmaArtikellisteReportMapper mapper, IMandService mandService, IBenuService benuService, IPmakService pmakService,
            IOptiService optiService, IArtikelbildService bildService, IAusfuehrerPmaReportAktionArtikelHoler ausfuehrerPmaReportAktionArtikelHoler,
            IPmaReportArtikelGruppierer artikelGruppierer) :
	        base(mapper)
        {
            // Services
            this._MandService = mandService;
            this._BenuService = benuService;
            this._PmakService = pmakService;
            this._OptiService = optiService;

            // Special Services
            this._BildService = bildService;
            this._ArtikelGruppierer = artikelGruppierer;
            this._AusfuehrerPmaReportAktionArtikelHoler = ausfuehrerPmaReportAktionArtikelHoler;
        }

        /// <summary>
        /// Methode um den Aktionsauszeichnungs Report zu erstellen.
        /// </summary>
        /// <param name="parameter">Die Server Parameter zum Laden.</param>
        /// <param name="reportParameter">Die Parameter des Reports.</param>
        /// <returns>Liefert den Report als PmaArtikellisteReport zurück.</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public PmaArtikellisteReport HoleReportFuer(ServerParameter parameter, AktionArtikellisteParameter reportParameter)
        {
            // Ressourcen Erstellen und aus der Option die Pfade laden.
            this._ResourcenManager = WinWaResourcenManager.ErstelleResourcenManager(parameter.Sprache);
            // The default is an empty string, so Path.Combine then yields the relative path
            // "Reports\AktionAuszeichnungslisteSubReport.trdx".
            string berichtspfad = this._OptiService.HoleStringWertMitDefault(parameter, 5003, String.Empty);

            // 1- Report anlegen und initialisieren
            PmaArtikellisteReport pmaReport = _ErstelleUndInitialisiereNeuenReport(parameter);

            // 2- Subreport update
            pmaReport.SubReport = System.IO.Path.Combine(berichtspfad, @"Reports\AktionAuszeichnungslisteSubReport.trdx");

            // 3- Parameter die im Report angezeigt werden sollen
            pmaReport.Firma = this.HoleFirmenNamen(parameter);
            pmaReport.Benutzer = this.HoleEditor(parameter);
            pmaReport.Sprache = parameter.Sprache;

            // 5- Lade den PMAK Kopfsatz
            Pmak pmak = this._PmakService.HoleKopfFuer(serverParameter: parameter, pmakId: reportParameter.KeyPmak).FirstOrDefault();

            // FirstOrDefault gives null when no header exists for KeyPmak. The header replaces the
            // empty Kopf set during initialisation.
            pmaReport.Kopf = pmak;
            // This needs _ResourcenManager, which is set at the start of this method. It also
            // dereferences the header, so a missing header throws here.
            pmaReport.AktionUeberschrift = this._ErstelleDetailTitel(pmaReport.Kopf);

            // 6- Lade dir die Positionsdaten 
            PmaArtikellisteReportHolenParameter holenParamter = new PmaArtikellisteReportHolenParameter()
            {
                Mandant = (int)parameter.Mandant,
                KeyPmak = reportParameter.KeyPmak,
                Sortierung = reportParameter.Sortierung
            };

            // Ausführung des zentralisierten Services, um die Grunddaten für den Report zu laden.
            var ergebnis = this._AusfuehrerPmaReportAktionArtikelHoler.Execute(
                serverParameter: parameter,
                reportParameter: holenParamter);

            // Replaces the empty list from initialisation. All steps below work on this list.
            pmaReport.Positionen = ergebnis.Daten;

            // 9- Bilder holen und in die Positionen einschreiben
            this._LaderBilder(parameter, pmaReport.Positionen);

            // 10- Sprache einsetzen
            pmaReport.Positionen.Each(p => p.Sprache = parameter.Sprache);

            // 11- Alle Artikelnummern formatieren
            pmaReport.Positionen.Each(p => p.ArtikelNr = p.ArtikelNr.FormatiereAus(reportParameter.ArtikelFormatString));

            // 12 - Summen berechnen
            pmaReport.SummeDerAltenPreisen = pmaReport.Positionen.Sum(p => p.AlterPreis * p.Menge);
            // Each price is weighted by its quantity. For example, AlterPreis 10 with Menge 3 adds
            // 30.
            pmaReport.SummeDerNeuenPreisen = pmaReport.Positionen.Sum(p => p.NeuerPreis * p.Menge);
            pmaReport.SummeDerMengen = pmaReport.Positionen.Sum(p => p.Menge);
            // For example, old prices 2 × 10 = 20 and new prices 2 × 8 = 16 give a reduction of 4.
            // All sums are taken before Gruppiere receives the report.
            pmaReport.SummeDerPreisenSenkung = pmaReport.SummeDerAltenPreisen - pmaReport.SummeDerNeuenPreisen;

            // Positionen neu aufbauen
            this._ArtikelGruppierer.Gruppiere(pmaReport);

            // 13 - Objekt zurück und die Daten im Report laden
            return pmaReport;
        }

        /// <summary>
        /// Private Methode um den Report zu erstellen.
        /// Die Listen der Positionen werden leer angelegt.
        /// </summary>
        /// <param name="serverParameter">Die Server Parameter zum Laden.</param>
        /// <returns>Den neu angelegten initialisierten Report zurück.</returns>
        private PmaArtikellisteReport _ErstelleUndInitialisiereNeuenReport(ServerParameter serverParameter)
        {
            // All three position lists start empty rather than null.
            return new PmaArtikellisteReport
            {
                Kopf = new PmaArtikellisteReportKopf(),
                Positionen = new List<PmaArtikellisteReportPosition>(),              
                PositionenGruppiert = new List<PmaArtikellisteReportPosition>(),
                PositionenNachArtikelGruppiert = new List<PmaArtikellisteReportPosition>(),
                Sprache = serverParameter.Sprache,
                Firma = this.HoleFirmenNamen(serverParameter),
                Benutzer = this.HoleEditor(serverParameter),
            };
        }

        /// <summary>
        /// Methode um die Bilder zu laden.
        /// </summary>
        /// <param name="serverParameter">Die Serverparameter.</param>
        /// <param name="positionen">Die Positionen die genutzt werden.</param>
        private void _LaderBilder(ServerParameter serverParameter, IList<PmaArtikellisteReportPosition> positionen)
        {
            // The names are distinct, so each image is requested only once, however many positions
            // use it.
            var bildnames = this._ErmittleBildnamen(positionen);

            // Keine Bilder - nichts zu tun, bzw. raus
            if (!bildnames.Any()) return;

            // Lade die Bilder als Liste.
            var bilder = this._BildService.LadeArtikellistenZeileBilder(serverParameter, names: bildnames);

            // Keine Bilder - nichts zu tun, bzw. raus
            if (bilder == null || !bilder.Any()) return;

            // Abgleich der Bildliste mit der Positionsangabe
            this._TrageBilderInPositionenEin(positionen, bilder);
        }

        /// <summary>
        /// Methode die herausfindet welche Bilder benutzt werden.
        /// </summary>
        /// <param name="positionen">Die Positionen die genutzt werden.</param>
        /// <returns>Eine Liste mit den Namen der benutzen Bilder.</returns>
        private IList<string> _ErmittleBildnamen(IEnumerable<PmaArtikellisteReportPosition> positionen)
        {
            // Positions whose Bildname is null or empty are left out.
            return positionen
                .Where(p => !String.IsNullOrEmpty(p.Bildname))
                .Select(p => p.Bildname).Distinct()
                .ToList();
        }

        /// <summary>
        /// Die Positionene mit den Bildern als byte versehen.
        /// </summary>
        /// <param name="positionen">Die Positionen die im Report landen sollen.</param>
        /// <param name="bilder">Die Bilder die in den Positionen gesetzt werden sollen.</param>
        private void _TrageBilderInPositionenEin(IList<PmaArtikellisteReportPosition> positionen, IList<ArtikellistenZeileBild> bilder)
        {
            // Names are matched with string ==, which is exact and case-sensitive. An image
            // without a matching position changes nothing. A position without a matching image
            // keeps its previous Bild. Positions with the same name all receive the same Bild.
            foreach (var artikellistenZeileBild in bilder)
            {
                var aktuellesBild = artikellistenZeileBild;
                // Eintrag für jede Position für die das Bild im Report benutzt wird.
                positionen.Where(p => p.Bildname == aktuellesBild.Name).Each(p => p.Bild = aktuellesBild.Bild);
            }
        }

        /// <summary>
        /// Methode die den Namen des Mandanten holt.
        /// </summary>
        /// <param name="serverParameter">Die Serverparameter zum holen.</param>
        /// <returns>Den Namen eines Mandanten.</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public string HoleFirmenNamen(ServerParameter serverParameter)
        {
            // Yields an empty string, not null, when no client matches or mand_kurz is null.
            return this._MandService.HoleAlleFuerFilter(
                    serverParameter: serverParameter,
                    filter: this._ErstelleFilterFuerMandant(serverParameter))
                .FirstOrDefault()?.mand_kurz ?? String.Empty;
        }

        /// <summary>
        /// Methode die den Benutzer der den Report erstellt hat holt.
        /// </summary>
        /// <param name="serverParameter">Die Serverparameter zum holen.</param>
        /// <returns>Den Namen eines Editors.</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public string HoleEditor(ServerParameter serverParameter)
        {
            // The user is looked up by benu_userid equal to Editor. Yields an empty string when
            // none is found or benu_login is null.
            return this._BenuService.HoleAlleFuerFilter(
                    serverParameter: serverParameter,
                    filter: this._ErstelleFilterFuerEditor(serverParameter))
                .FirstOrDefault()?.benu_login ?? String.Empty;
        }

        /// <summary>
        /// Privat Unterroutine die den Detail Titel erstellt der im Report oben neben den PmaK Kopfdaten steht (Aktion 123 123.Aktion vom 12.12.2013 11:11:11 bis 20.20.2014 0:0:0)
        /// </summary>
        /// <param name="kopf">Der Kopf der Bericht auf den Berichtstitel mapt.</param>
        /// <returns>Liefert den Bericht wie Aktion 123 123.Aktion vom 12.12.2013 11:11:11 bis 20.20.2014 0:0:0  </returns>
        private String _ErstelleDetailTitel(Pmak kopf)
        {
            // The date format is fixed and does not follow Sprache; only the words come from the
            // resources. If pmak_bis is null, the last placeholder stays empty and the text ends
            // with the "bis" word followed by a space.
            return String.Format("{0} {1} {2} {3} {4} {5} {6}",
                this._ResourcenManager["Aktion"], kopf.pmak_nummer, kopf.pmak_bez,
                this._ResourcenManager["vom"], kopf.pmak_von.ToString("dd.MM.yyyy HH:mm:ss"),
                this._ResourcenManager["bis"], kopf.pmak_bis?.ToString("dd.MM.yyyy HH:mm:ss") ?? String.Empty);
        }

        /// <summary>
        /// Methode um Filter im Mandant zu erstellen.
        /// </summary>
        /// <param name="serverParameter">Die Serverparameter.</param>
        /// <returns>Liefert den Filter mit einem Mandanten Kriterium zurück.</returns>
        private List<Filterkriterium> _ErstelleFilterFuerMandant(ServerParameter serverParameter)
        {
            return Filterkriterium.FilterkriterienFuer(
                filtertypeId: Filtertyp.Equalsrequest,
                filteroperatorId: Operator.Gleich,
                propertyname: "mand_mandant",
                value: serverParameter.Mandant);
        }

        /// <summary>
        /// Methode um Filter im Benutzer zu erstellen.
        /// </summary>
        /// <param name="serverParameter">Die Serverparameter.</param>
        /// <returns>Liefert den Filter mit einem Editor Kriterium zurück.</returns>
        private List<Filterkriterium> _ErstelleFilterFuerEditor(ServerParameter serverParameter)
        {
            return Filterkriterium.FilterkriterienFuer(
                filtertypeId: Filtertyp.Equalsrequest,
                filteroperatorId: Operator.Gleich,
                propertyname: "benu_userid",
                value: serverParameter.Editor);
        }
    }
}
