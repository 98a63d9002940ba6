/*
 * Buffers article imports and writes them in batches. SpeichereArtikel counts its calls and
 * flushes the caller-held lists through _SpeichereListen only on every hundredth call, while
 * SpeichereListen flushes at once. A flush saves the Brie rows, writes the article records of six
 * services inside one database transaction, and moves the Brie import status forward in two steps
 * around the stock booking. It then empties the caller's three lists. Any failed step throws
 * ErgebnisFehler with a localized message and the lists are not cleared; the counter belongs to
 * the instance, so batching needs the same instance for every call of an import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen.Interfaces.Buchungen;
using ElvoNex.Implementationen.Artikelverwaltung.Standardbridge;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AutoBridgeArtikelSpeicherer : IAutoBridgeArtikelSpeicherer
    {
        #region Felder der Klasse

        private readonly IWinWaResourcenManager _WinWaResourcenManager;
        private static IDbSessionFactory _DbSessionFactory;
        /// <summary>
        /// Creates a fresh session from the factory on each call; _SpeichereArtikel opens one per
        /// flush.
        /// </summary>
        private readonly Func<IDbSession> _DbSession = () => _DbSessionFactory.CreateSession();

        private readonly IBrieService _BrieService;
        private readonly IAgruService _AgruService;
        private readonly IAausService _AausService;
        private readonly IAttrService _AttrService;
        private readonly IAeanService _AeanService;
        private readonly IArekService _ArekService;
        private readonly IArvkService _ArvkService;
        private readonly IZugangAbgangService _ZugangAbgangService;

        /// <summary>
        /// Counts calls since the last flush and is reset to 0 when it reaches
        /// AnzahlArtikelProImport.
        /// </summary>
        private int _AnzahlAktuellZuSpeicherndeArtikel = 0;

        #endregion

        #region Eigenschaften der Klasse

        /// <summary>
        /// Number of flushes triggered through SpeichereArtikel; direct calls to SpeichereListen
        /// are not counted here.
        /// </summary>
        public int AnzahlDurchgefuehrteSpeichervorgaenge { get; private set; }

        /// <summary>
        /// Batch size: SpeichereArtikel flushes on every 100th call.
        /// </summary>
        public int AnzahlArtikelProImport { get { return 100; } }

        #endregion

        #region Methoden der Klasse

        #region Konstruktor

        /// <summary>
        /// Wires the default implementations into the main constructor.
        /// </summary>
        public AutoBridgeArtikelSpeicherer()
            : this(
                new WinWaResourcenManager(),
                new DbSessionFactory(),
                new BrieImplementation(),
                new AgruImplementation(),
                new AausImplementation(),
                new AttrImplementation(),
                new AeanImplementation(),
                new ArekImplementation(),
                new ArvkImplementation(),
                new ZugangAbgangImplementation())
        {
        }

        public AutoBridgeArtikelSpeicherer(
            IWinWaResourcenManager winWaResourcenManager,
            IDbSessionFactory factory,
            IBrieService brieService,
            IAgruService agruService,
            IAausService aausService,
            IAttrService attrService,
            IAeanService aeanService,
            IArekService arekService,
            IArvkService arvkService,
            IZugangAbgangService zugangAbgangService)
        {
            _WinWaResourcenManager = winWaResourcenManager;
            _DbSessionFactory = factory;
            _BrieService = brieService;
            _AgruService = agruService;
            _AausService = aausService;
            _AttrService = attrService;
            _AeanService = aeanService;
            _ArekService = arekService;
            _ArvkService = arvkService;
            _ZugangAbgangService = zugangAbgangService;
        }

        #endregion

        #region Methoden des Interfaces IAutoBridgeArtikelSpeicherer

        public void SpeichereArtikel(ServerParameter serverParameter, IList<BrieArtikelErzeugerParameter> listeBrieArtikelErzeugerParameter, IList<Brie> zuSpeicherndeBrieGruppe, IList<BuchungZugangAbgang> zugangAbgang)
        {
            // Sets the culture on every call, before the early return, so the resource texts used
            // in error messages match the request's language.
            _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);

            // Pre-increment: calls 1 to 99 return here with nothing stored, while the 100th makes
            // the counter 100, which is not below 100, so the batch is flushed. On the early
            // return the lists are left untouched, so the caller keeps filling them.
            if (++_AnzahlAktuellZuSpeicherndeArtikel < AnzahlArtikelProImport)
            {
                return;
            }

            _AnzahlAktuellZuSpeicherndeArtikel = 0;
            AnzahlDurchgefuehrteSpeichervorgaenge++;

            SpeichereListen(serverParameter, listeBrieArtikelErzeugerParameter, zuSpeicherndeBrieGruppe, zugangAbgang);
        }

        /// <summary>
        /// Flushes immediately without checking or resetting the counter, for example for the
        /// remainder of an import that never reached 100 calls.
        /// </summary>
        public void SpeichereListen(ServerParameter serverParameter, IList<BrieArtikelErzeugerParameter> listeBrieArtikelErzeugerParameter, IList<Brie> zuSpeicherndeBrieGruppe, IList<BuchungZugangAbgang> zugangAbgang)
        {
            _SpeichereListen(serverParameter, listeBrieArtikelErzeugerParameter, zuSpeicherndeBrieGruppe, zugangAbgang);
        }

        private void _SpeichereListen(ServerParameter serverParameter, IList<BrieArtikelErzeugerParameter> listeBrieArtikelErzeugerParameter, IList<Brie> zuSpeicherndeBrieGruppe, IList<BuchungZugangAbgang> zugangAbgang)
        {
	        // Brie rows are saved first, outside the article transaction.
	        var fehlerObjekt = _BrieService.SpeichereListe(serverParameter, zuSpeicherndeBrieGruppe);
            if (fehlerObjekt.HatFehler())
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
            }
			
            // All article data goes through one transaction on a new session.
            fehlerObjekt = _SpeichereArtikel(serverParameter, listeBrieArtikelErzeugerParameter);
            if (fehlerObjekt.HatFehler())
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
            }

            // Only Brie entries at MithilfeVonMappingTabellen move to ArtikelGespeichert; entries
            // with any other status keep it.
            fehlerObjekt = _AktualisiereBrieStatus(serverParameter, zuSpeicherndeBrieGruppe.Where(x => x.brie_importstatus == (byte)ImportStatus.MithilfeVonMappingTabellen).ToList(), ImportStatus.ArtikelGespeichert);
            if (fehlerObjekt.HatFehler())
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
            }

            // Stock bookings run only after the article data and the first status step succeeded.
            fehlerObjekt = _ZugangAbgangService.Buche(zugangAbgang);
            if (fehlerObjekt.HatFehler())
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
            }

            // Second step: every entry now at ArtikelGespeichert, including any that already had
            // that status before this flush, is set to Gespeichert.
            fehlerObjekt = _AktualisiereBrieStatus(serverParameter, zuSpeicherndeBrieGruppe.Where(x => x.brie_importstatus == (byte)ImportStatus.ArtikelGespeichert).ToList(), ImportStatus.Gespeichert);
            if (fehlerObjekt.HatFehler())
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
            }

            // Clearing is reached only after every step succeeded; after an exception the caller's
            // lists still hold the batch.
            listeBrieArtikelErzeugerParameter.Clear();
            zugangAbgang.Clear();
            zuSpeicherndeBrieGruppe.Clear();
        }

	    /// <summary>
	    /// An empty list returns an empty FehlerObjekt without opening a session; otherwise the
	    /// six-service save runs inside FuehreInTransaktionAus.
	    /// </summary>
	    private FehlerObjekt _SpeichereArtikel(ServerParameter serverParameter, IList<BrieArtikelErzeugerParameter> listeBrieArtikelErzeugerParameter)
        {
            if (!listeBrieArtikelErzeugerParameter.Any())
            {
                return new FehlerObjekt();
            }

            return _DbSession().FuehreInTransaktionAus(dbZugriff => _SpeichereArtikelInTransaktion(dbZugriff, serverParameter, listeBrieArtikelErzeugerParameter));
        }

		/// <summary>
		/// Saves in the fixed order Agru, Aaus, Attr, Aean, Arek, Arvk and returns the first
		/// FehlerObjekt that has an error, skipping the remaining services. The empty check is
		/// repeated because this protected method can be called directly with its own access
		/// object.
		/// </summary>
		protected FehlerObjekt _SpeichereArtikelInTransaktion(IDbZugriff dbZugriff, ServerParameter serverParameter, IList<BrieArtikelErzeugerParameter> listeBrieArtikelErzeugerParameter)
        {
            if (!listeBrieArtikelErzeugerParameter.Any())
            {
                return new FehlerObjekt();
            }

            // All six services are bound to the same dbZugriff, so their writes run in the
            // transaction the caller supplied.
            _AgruService.InitialisiereImplementation(dbZugriff);
            _AausService.InitialisiereImplementation(dbZugriff);
            _AttrService.InitialisiereImplementation(dbZugriff);
            _AeanService.InitialisiereImplementation(dbZugriff);
            _ArekService.InitialisiereImplementation(dbZugriff);
            _ArvkService.InitialisiereImplementation(dbZugriff);

            // Agru, Aaus and Attr take one object per parameter. The later three flatten each
            // parameter's list with SelectMany, so a parameter with three EAN entries adds three
            // items.
            var fehlerObjekt = _AgruService.SpeichereListe(serverParameter, listeBrieArtikelErzeugerParameter.Select(x => x.Agru).ToList());
            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            fehlerObjekt = _AausService.SpeichereListe(serverParameter, listeBrieArtikelErzeugerParameter.Select(x => x.Aaus).ToList());
            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            fehlerObjekt = _AttrService.SpeichereListe(serverParameter, listeBrieArtikelErzeugerParameter.Select(x => x.Attr).ToList());
            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            fehlerObjekt = _AeanService.SpeichereListe(serverParameter, listeBrieArtikelErzeugerParameter.SelectMany(x => x.ListeAean).ToList());
            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            fehlerObjekt = _ArekService.SpeichereListe(serverParameter, listeBrieArtikelErzeugerParameter.SelectMany(x => x.ListeArek).ToList());
            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            fehlerObjekt = _ArvkService.SpeichereListe(serverParameter, listeBrieArtikelErzeugerParameter.SelectMany(x => x.ListeArvk).ToList());
            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            // Reached with the Arvk result, which has no error.
            return fehlerObjekt;
        }

        /// <summary>
        /// Empty input returns an empty FehlerObjekt without a save call. Otherwise it stamps
        /// status, change marker, editor and local time on each given entry and saves them through
        /// the Brie service.
        /// </summary>
        private FehlerObjekt _AktualisiereBrieStatus(ServerParameter serverParameter, IList<Brie> brieDaten, ImportStatus neuerStatus)
        {
            if (!brieDaten.Any())
            {
                return new FehlerObjekt();
            }

			brieDaten.Each(x => x.brie_importstatus = (byte)neuerStatus);
            brieDaten.Each(x => x.Status = ElementStatus.Geaendert);
            brieDaten.Each(x => x.brie_editor = (int)serverParameter.Editor);
            brieDaten.Each(x => x.brie_editdat = DateTime.Now);

            return _BrieService.SpeichereListe(serverParameter, brieDaten);
        }

        #endregion

        #endregion
    }
}
