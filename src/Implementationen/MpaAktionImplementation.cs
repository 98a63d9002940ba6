/*
 * Exposes the service operations for marketplace price actions: reading, saving and deleting
 * action headers and positions, building the price module article lists and their sum row,
 * exporting those lists to CSV, and calculating and saving marketplace prices. Each public
 * operation wraps a private helper in try/catch, logs the exception and returns an error object,
 * empty result or null instead of throwing. Saving runs in a fixed order: the header goes first,
 * so its key can be written into positions that have none, and price module articles are stored
 * before prices and computed fields are refreshed. The field _MpaPreismodulArtikelHolenParameter
 * is shared state that each article save overwrites with freshly built query parameters.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;

using ElvoNex;
using ElvoNex.Implementationen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using DMData = ElvoNex.Datenzugriff;


namespace Implementationen
{

	/// <summary>
	/// Implementation des Services zum Zugriff für die MarktplatzPreisAktion. Hier sind die Funktionalitäten für Marktplatzpreise zusammengefasst 
	/// 
	/// </summary>
	public class MpaAktionImplementation
		: ImplementationenBasis<MarktplatzPreiseAktion, DMData.IMpaAktionMapper>, IMarktplatzPreiseAktionService
	{
		#region Fields

		/// <summary>
		/// Header service: every header read, save and delete in this class goes through it,
		/// including the header saves done during price calculation.
		/// </summary>
		private readonly IMpakService _MpakService;
		/// <summary>
		/// Positions service, used for saving position lists, refreshing prices and computed
		/// fields, removing marketplace prices and reloading positions after a calculation.
		/// </summary>
		private readonly IMpapService _MpapService;
		/// <summary>
		/// Resolves property names and row values for each CSV column, and writes the finished
		/// file.
		/// </summary>
		private readonly ElvoNex.Tools.CsvExport.ICsvExportierer _CsvExportierer;
		/// <summary>
		/// Delivers the sum row and the paged or single-article price module article lists.
		/// </summary>
		private readonly IMpaPreismodulService _MpaPreismodulArtikelService;
		private readonly IMpaReduzierungsMatrixImplementation _ReduzierungsMatrixService;
		/// <summary>
		/// Converts the caller's sort string, using the field names of the columns that can be
		/// displayed.
		/// </summary>
		private readonly IMpaPreissortierungStringWandler _PreissortierungStringWandler;
		/// <summary>
		/// Builds the query parameters (Where, AmplStatement, KeyAgru) from a header and the bool
		/// read from option 5004.
		/// </summary>
		private readonly IMpaArtikelParameterErsteller _MpaArtikelParameterErsteller;
		/// <summary>
		/// Numbered options read here are 26 (cast to KalkulationsBerechnungsart), 189 (article
		/// number format), 5002 (export base path) and 5004 (bool for the parameter builder).
		/// </summary>
		private readonly IOptiService _OptiService;
		/// <summary>
		/// Recalculates prices, either per position (AktualisierePositionen) or for the whole
		/// action (AktualisiereAktion).
		/// </summary>
		private readonly IMpaPreisaktualisierer _MpaPreisaktualisierer;
		/// <summary>
		/// Used only by SpeichereMarktplatzpreise.
		/// </summary>
		private readonly IMpprService _MpprService;
		/// <summary>
		/// Supplies the failure texts for the CSV export.
		/// </summary>
		private readonly ElvoNex.Resourcen.IWinWaResourcenManager _ResourcenManager;

		/// <summary>
		/// Page size when the column list holds no image column; page 3 then starts at row 20000.
		/// </summary>
		public const int _MaxZeilen = 10000;
		/// <summary>
		/// Page size when the image column is part of the list; page 3 then starts at row 1000.
		/// </summary>
		public const int _MaxZeilenMitBildern = 500;

		/// <summary>
		/// Last parameters built for an article save; it is overwritten on each save and read right
		/// after assignment, so its value is shared by all calls on one instance.
		/// </summary>
		private MpaPreismodulArtikelHolenParameter _MpaPreismodulArtikelHolenParameter;
		#endregion


		#region Ctor

		/// <summary>
		/// Wires a concrete implementation for every dependency, for hosts that create the service
		/// without injection.
		/// </summary>
		public MpaAktionImplementation()
			: this(
				  new DMData.MpaAktionMapper(),
				  new MpakImplementation(),
				  new MpapImplementation(),
				  new ElvoNex.Tools.CsvExport.CsvExportierer(),
				  new MpaPreismodulImplementation(),
				  new MpaPreissortierungStringWandler(),
				  new MpaArtikelParameterErsteller(),
				  new OptiImplementation(),
				  new MpaReduzierungsMatrixImplementation(),
				  new MpaPreisaktualisierer(),
				  new MpprImplementation(),
				  new ElvoNex.Resourcen.WinWaResourcenManager())
		{

		}


		/// <summary>
		/// Full injection constructor; the mapper goes to the base class, every other dependency
		/// goes into its field.
		/// </summary>
		public MpaAktionImplementation(DMData.IMpaAktionMapper mapper,
		                               IMpakService mpakService,
		                               IMpapService mpapService,
		                               ElvoNex.Tools.CsvExport.ICsvExportierer csvExportierer,
		                               IMpaPreismodulService mpaPreismodulArtikelService,
		                               IMpaPreissortierungStringWandler preissortierungStringWandler,
		                               IMpaArtikelParameterErsteller mpaArtikelParameterErsteller,
		                               IOptiService optiService,
		                               IMpaReduzierungsMatrixImplementation reduzierungsMatrixService,
		                               IMpaPreisaktualisierer mpaPreisaktualisierer,
		                               IMpprService mpprService,
									   ElvoNex.Resourcen.IWinWaResourcenManager resourcenManager)
			: base(mapper)
		{
			_MpakService = mpakService;
			_MpapService = mpapService;
			_CsvExportierer = csvExportierer;
			_ResourcenManager = resourcenManager;
			_MpaPreismodulArtikelService = mpaPreismodulArtikelService;
			_PreissortierungStringWandler = preissortierungStringWandler;
			_MpaArtikelParameterErsteller = mpaArtikelParameterErsteller;
			_OptiService = optiService;
			_ReduzierungsMatrixService = reduzierungsMatrixService;
			_MpaPreisaktualisierer = mpaPreisaktualisierer;
			_MpprService = mpprService;
		}


		/// <summary>
		/// This overload leaves the reduction matrix, price updater and Mppr service fields null,
		/// so the operations that use them need an instance built by one of the other constructors;
		/// the CSV exporter and resource manager are created here.
		/// </summary>
		public MpaAktionImplementation(DMData.IMpaAktionMapper mapper,
		                               DMData.IDbSessionFactory sessionFactory,
		                               IMpakService mpakService,
		                               IMpapService mpapService,
		                               IMpaPreismodulService mpaPreismodulArtikelService,
		                               IMpaPreissortierungStringWandler preissortierungStringWandler,
		                               IMpaArtikelParameterErsteller mpaArtikelParameterErsteller,
		                               IOptiService optiService)
			: base(mapper, sessionFactory)
		{
			_MpakService = mpakService;
			_MpapService = mpapService;
			_MpaPreismodulArtikelService = mpaPreismodulArtikelService;
			_PreissortierungStringWandler = preissortierungStringWandler;
			_MpaArtikelParameterErsteller = mpaArtikelParameterErsteller;
			_OptiService = optiService;
			_CsvExportierer = new ElvoNex.Tools.CsvExport.CsvExportierer();
			_ResourcenManager = new ElvoNex.Resourcen.WinWaResourcenManager();
		}


		#endregion


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public ObservableCollection<Mpak> HoleAlleNichtAbgelaufeneAktionen(ServerParameter serverParameter)
		{
			// Failures are logged and turned into an empty collection, so the caller sees the same
			// result as for an action list that has no entries.
			try
			{
				return _MpakService.HoleAlleNichtAbgelaufendenAktionen(serverParameter);
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter.UserId, "MarktplatzPreise");
			}

			// Reached only after an exception was caught.
			return new ObservableCollection<Mpak>();
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public ObservableCollection<Mpak> HoleAlleAbgelaufeneAktionen(ServerParameter serverParameter)
		{
			try
			{
				// Same pattern as the list of active actions, with the same empty-collection
				// fallback.
				return _MpakService.HoleAlleAbgelaufendenAktionen(serverParameter);
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter.UserId, "MarktplatzPreise");
			}

			return new ObservableCollection<Mpak>();
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public Mpak HoleKopfFuer(ServerParameter serverParameter, int keyMpak)
		{
			try
			{
				// Loads one header by key; _ErstelleNeueAktionAus reuses this public method to
				// reload a header after a calculation.
				return _MpakService.HoleKopfFuer(serverParameter, keyMpak);
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter.UserId, "MarktplatzPreise");
			}

			// On failure an empty Mpak is returned, not null.
			return new Mpak();
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public FehlerObjekt SpeichereKopf(ServerParameter serverParameter, Mpak kopf)
		{
			try
			{
				// The helper already catches and converts its own exceptions; this outer catch
				// handles anything thrown beyond that.
				return _SpeichereKopf(serverParameter, kopf);
			}
			catch (System.Exception ex)
			{
				// The user id falls back to an empty string when no server parameters were passed.
				LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
				return new FehlerObjekt(ex.Message);
			}
		}

		/// <summary>
		/// Shared header save for SpeichereAktion and both price calculation paths; it reports
		/// exceptions as a FehlerObjekt, so callers must check HatFehler.
		/// </summary>
		private FehlerObjekt _SpeichereKopf(ServerParameter serverParameter, Mpak kopf)
		{
			try
			{
				return _MpakService.Speichere(serverParameter, kopf);
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
				return new FehlerObjekt(ex.Message);
			}
		}


		/// <summary>
		/// After a successful save, copies changed von/bis dates into the Original fields, so a
		/// later comparison of original and current values shows no change.
		/// </summary>
		private FehlerObjekt _AktualisiereDatum(ServerParameter serverParameter, Mpak kopf)
		{
			FehlerObjekt fehlerObjekt = new FehlerObjekt();

			// True whenever the stored original differs from the current start date, for example
			// when the user moved the start of the action.
			bool hatSichVonGeaendert = kopf.OriginalMpakVon != kopf.mpak_von;
			var hatSichBisGeaendert = kopf.OriginalMpakBis != kopf.mpak_bis;

			if (!hatSichVonGeaendert && !hatSichBisGeaendert)
			{
				return fehlerObjekt;
			}

			if (fehlerObjekt == null || fehlerObjekt.HatFehler())
			{
				return fehlerObjekt ?? new FehlerObjekt();
			}

			// Only the side that changed is synced; an unchanged end date keeps its original
			// value.
			if (hatSichVonGeaendert)
			{
				kopf.OriginalMpakVon = kopf.mpak_von;
			}

			if (hatSichBisGeaendert)
			{
				kopf.OriginalMpakBis = kopf.mpak_bis;
			}

			// Returns the object created at the start of the method, which holds no error.
			return fehlerObjekt;
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public FehlerObjekt LoescheKopf(ServerParameter serverParameter, Mpak kopf)
		{
			try
			{
				// Deletion is delegated; any exception becomes a FehlerObjekt carrying the
				// exception message.
				return _MpakService.Loesche(serverParameter, kopf);
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
				return new FehlerObjekt(ex.Message);
			}
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public FehlerObjekt SpeichereAktion(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
		{
			try
			{
				// Saves header and positions together, see _Speichere.
				return _Speichere(serverParameter, aktion);
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
				return new FehlerObjekt(ex.Message);
			}
		}

		/// <summary>
		/// Order: promote the status, save the header, save the positions, then sync the dates; an
		/// error in the header save stops the run before positions are touched.
		/// </summary>
		private FehlerObjekt _Speichere(ServerParameter parameter, MarktplatzPreiseAktion aktion)
		{
			// Runs before the header save, so the promoted status is stored together with the
			// header.
			_AktualisiereKopfStatus(aktion);
			// Read before the header is saved, and used only after the positions were saved
			// without error.
			var hatSichDasDatumVeraendert = aktion.Kopf.HatSichDasDatumVeraendert;
			var fehler = _SpeichereKopf(parameter, aktion.Kopf);
			if (fehler.HatFehler())
			{
				return fehler;
			}

			// Errors from the position save are added to the header result, so one object reports
			// both steps.
			fehler.AddRange(_SpeicherePositionen(aktion, parameter));

			if (!fehler.HatFehler())
			{
				if (hatSichDasDatumVeraendert)
				{
					// Replaces the accumulated result; since it had no error at this point, no
					// message is lost.
					fehler = _AktualisiereDatum(parameter, aktion.Kopf);
				}
			}

			return fehler;
		}

		/// <summary>
		/// When the header has a key and not one position carries it yet, the key is written into
		/// all positions; if any position already has a key, none are changed. An empty position
		/// list also passes All, so the key step runs with nothing to update.
		/// </summary>
		private FehlerObjekt _SpeicherePositionen(MarktplatzPreiseAktion aktion, ServerParameter parameter)
		{
			if (aktion.Kopf.mpak_key_mpak != 0)
			{
				if (aktion.Positionen.All(p => p.mpap_key_mpak == 0))
				{
					_TrageKeyMpakInPositioneEin(aktion.Kopf.mpak_key_mpak, aktion);
				}
			}

			// Saves all positions in one list call.
			return _MpapService.SpeichereListe(parameter, _ErstellePositionenAus(aktion));
		}

		private void _AktualisiereKopfStatus(MarktplatzPreiseAktion aktion)
		{
			// A header with status 0 and at least one position is promoted to
			// PreisKalkulationAbgeschloss; a null or empty position list leaves the status
			// unchanged.
			if (aktion.Kopf.mpak_status == 0 && aktion.Positionen != null && aktion.Positionen.Any())
			{
				aktion.Kopf.mpak_status = (byte)KalkulationsStatus.PreisKalkulationAbgeschloss;
			}
		}

		private static System.Collections.Generic.IList<Mpap> _ErstellePositionenAus(MarktplatzPreiseAktion aktion)
		{
			// Cast<Mpap> needs every position to be an Mpap or a subtype; any other element makes
			// ToList throw InvalidCastException.
			return aktion.Positionen.Cast<Mpap>().ToList();
		}

		/// <summary>
		/// Übergibt der Aktion den Key Mpak für die Positionen
		/// </summary>
		private void _TrageKeyMpakInPositioneEin(int keyMpak, MarktplatzPreiseAktion aktion)
		{
			// The action itself sets the key on its positions.
			aktion.TrageKeyMpakInPositionenEin(keyMpak);
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public MpaPreismodulArtikelSummeErgebnis HolePreismodulArtikelSumme(ServerParameter serverParameter, Mpak aktion, bool update = false)
		{
			try
			{
				FehlerObjekt fehler = new FehlerObjekt();

				// Below PreisKalkulationAbgeschloss the articles are stored and priced in full; at
				// or above it they are only refreshed, and only when update is set.
				if (aktion.mpak_status < (int)KalkulationsStatus.PreisKalkulationAbgeschloss)
				{
					fehler = _SpeicherePreismodulArtikelUndAktualisierePreise(serverParameter, aktion);
				}
				else if (aktion.mpak_status >= (int)KalkulationsStatus.PreisKalkulationAbgeschloss)
				{
					if (update)
					{
						fehler = _SpeicherePreismodulArtikelUndAktualisierePreise(serverParameter, aktion, onlyUpdate: true);
					}
				}

				if (fehler.HatFehler())
				{
					// On error no sum row is returned.
					return new MpaPreismodulArtikelSummeErgebnis
					{
						Fehler = fehler,
						SummenAlleArtikel = null,
					};
				}

				// Option 26 selects the calculation mode for the sum; any int passes this cast,
				// since enum casts are not range checked.
				var optiWert = _OptiService.HoleIntWert(serverParameter, 26);
				var casted = (KalkulationsBerechnungsart)optiWert;
				// The first sum row is used, or null when the service returns none.
				var preisModulArtikel = _MpaPreismodulArtikelService.HolePreismodulArtikelSumme(serverParameter, aktion.mpak_key_mpak, casted).FirstOrDefault();

				return new MpaPreismodulArtikelSummeErgebnis
				{
					Fehler = fehler,
					SummenAlleArtikel = preisModulArtikel,
				};
			}
			catch (System.Exception ex)
			{
				// The reply text comes from the key "VorgangFehlgeschlagen" in the caller's
				// language; the exception itself is only logged.
				LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
				return new MpaPreismodulArtikelSummeErgebnis
				{
					Fehler = new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen")),
				};
			}
		}


		/// <summary>
		/// Full run: store the price module articles, check that positions exist, mark the header
		/// completed, save it, then refresh prices and computed fields. With onlyUpdate, everything
		/// up to the last step is skipped.
		/// </summary>
		private FehlerObjekt _SpeicherePreismodulArtikelUndAktualisierePreise(ServerParameter serverParameter, Mpak aktion, bool onlyUpdate = false)
		{
			var fehlerobjekt = !onlyUpdate
				                   ? _SpeicherePreismodulArtikel(serverParameter, aktion)
				                   : new FehlerObjekt();
			if (fehlerobjekt.HatFehler())
			{
				return fehlerobjekt;
			}

			if (!onlyUpdate)
			{
				fehlerobjekt = _UeberpruefeGespeichertePositionen(serverParameter, aktion);
				if (fehlerobjekt.HatFehler())
				{
					return fehlerobjekt;
				}

				// The status is set before the header save, so the saved header records the
				// completed price calculation.
				aktion.mpak_status = (byte)KalkulationsStatus.PreisKalkulationAbgeschloss;
				aktion.Status = ElementStatus.InBearbeitung;

				fehlerobjekt = _MpakService.Speichere(serverParameter, aktion);
				if (fehlerobjekt.HatFehler())
				{
					return fehlerobjekt;
				}
			}

			// onlyUpdate is passed on, so the extra filter step and the second existence check run
			// only after a full save.
			fehlerobjekt = _AktualisierePreiseUndBerechneteFelder(serverParameter, aktion, onlyUpdate: onlyUpdate);
			return fehlerobjekt;
		}


		/// <summary>
		/// Refreshes position prices, then marketplace prices from Mppr once they are stored, then
		/// the computed fields. A keyAgru limits every step to one article; with a null keyAgru and
		/// no onlyUpdate, the extra filter criteria and the existence check follow.
		/// </summary>
		private FehlerObjekt _AktualisierePreiseUndBerechneteFelder(ServerParameter serverParameter, Mpak aktion, int? keyAgru = null, bool onlyUpdate = false)
		{
			var fehlerobjekt = _MpapService.AktualisierePositionspreise(serverParameter, aktion.mpak_key_mpak, keyAgru);
			if (fehlerobjekt.HatFehler())
			{
				return fehlerobjekt;
			}

			// Runs only when the header status is MarktplatzpreiseGespeichert; otherwise the
			// result from the price refresh, which has no error, passes the check below.
			if (aktion.mpak_status == (byte)KalkulationsStatus.MarktplatzpreiseGespeichert)
			{
				fehlerobjekt = _MpapService.AktualisiereMarktplatzpreiseAusMppr(serverParameter, aktion.mpak_key_mpak, keyAgru);
			}
			if (fehlerobjekt.HatFehler())
			{
				return fehlerobjekt;
			}
			fehlerobjekt = _AktualisiereBerechneteFelder(serverParameter, aktion, keyAgru);
			if (fehlerobjekt.HatFehler())
			{
				return fehlerobjekt;
			}

			// Single-article runs (keyAgru set) and pure refreshes skip both of these steps.
			if (keyAgru == null && !onlyUpdate)
			{
				fehlerobjekt = _MpapService.AktualisiereMpapBeruecksichtigeZusaetzlicheFilterkriterien(serverParameter, aktion);
				if (fehlerobjekt.HatFehler())
				{
					return fehlerobjekt;
				}

				// The result of this check is the method's result: an error when the existence
				// check no longer finds positions for the action.
				fehlerobjekt = _UeberpruefeGespeichertePositionen(serverParameter, aktion);
			}

			return fehlerobjekt;
		}


		/// <summary>
		/// Turns the service's existence check into a FehlerObjekt: empty when positions exist,
		/// otherwise the translated "FehlerBeimLadenPreisModulArtikel" text.
		/// </summary>
		private FehlerObjekt _UeberpruefeGespeichertePositionen(ServerParameter serverParameter, Mpak aktion)
		{
			var existiert = _MpapService.AktionPositionenExistanzCheck(serverParameter, aktion);
			if (existiert)
			{
				return new FehlerObjekt();
			}

			return new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "FehlerBeimLadenPreisModulArtikel"));
		}


		private FehlerObjekt _AktualisiereBerechneteFelder(ServerParameter serverParameter, Mpak aktion, int? keyAgru = null)
		{
			// Built fresh for each call, so option 5004 is read again each time.
			var holenParameter = _ErstelleParameter(serverParameter, aktion);

			holenParameter.KeyAgru = keyAgru;

			// Three updates in fixed order (computed fields, Abverkaufsquote, Profitability); the
			// first error stops the chain.
			var fehlerobjekt = _MpapService.AktualisiereBerechneteFelder(serverParameter, holenParameter);

			if (fehlerobjekt.HatFehler())
			{
				return fehlerobjekt;
			}

			fehlerobjekt = _MpapService.AktualisiereAbverkaufsquote(serverParameter, holenParameter);

			if (fehlerobjekt.HatFehler())
			{
				return fehlerobjekt;
			}

			fehlerobjekt = _MpapService.AktualisiereProfitability(serverParameter, holenParameter);

			if (fehlerobjekt.HatFehler())
			{
				return fehlerobjekt;
			}

			// Returns the Profitability result, which has no error at this point.
			return fehlerobjekt;
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public MpaPreismodulArtikelErgebnis HolePreismodulArtikel(ServerParameter serverParameter, Mpak aktion, int seitenzahl, System.Collections.Generic.IList<Ferg> fergliste, string sortierung, bool update = false)
		{
			try
			{
				// update set refreshes prices first; see _HolePreismodulArtikel.
				return _HolePreismodulArtikel(serverParameter, aktion, seitenzahl, fergliste, sortierung, update);
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
				return new MpaPreismodulArtikelErgebnis
				{
					Fehler = new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen")),
				};
			}
		}


		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public Ergebnis<string> HoleAllePreismodulArtikelAlsCsvFuerExport(ServerParameter serverParameter, Mpak aktion, System.Collections.Generic.IList<Ferg> fergliste, string sortierung)
		{
			try
			{
				// Column definitions keyed by int; the Ferg references they are compared with are
				// short values.
				var listenDefinition = new GlobaleDefinitionen.Auswertung.Listen.MppaListenDefinitionen();

				var korrigierteSortierung = _ErstelleSortierungAus(fergliste, listenDefinition, sortierung);

				// Start 0 and a page size of int.MaxValue - 1 fetch every row in one call; the
				// caller's fergliste is used without the hidden extra columns, and no images are
				// requested.
				var ergebnisListe = _MpaPreismodulArtikelService.HoleMpaPreismodulArtikelFuer(serverParameter, fergliste, aktion.mpak_key_mpak, 0, int.MaxValue - 1, korrigierteSortierung, false);

				// No rows: a failure with the "KeineDatenGefunden" resource text, and no file is
				// written.
				if (!ergebnisListe.HatElemente())
				{
					return Ergebnis<string>.Fehlschlag(_ResourcenManager["KeineDatenGefunden"]);
				}

				// References of the visible columns, in the caller's order.
				var listeListenReferenzen = fergliste.Where(x => x.ferg_sichtbar).Select(x => x.ferg_listenreferenz).ToList();

				// Keeps only definitions that are visible, ordered by their place in the Ferg
				// list; with visible references 7 then 3, column 7 is exported before column 3.
				var csvSpalten = listenDefinition.Where(x => listeListenReferenzen.Contains((short)x.Key)).OrderBy(x => listeListenReferenzen.IndexOf((short)x.Key)).ToList();

				// Mapping für csv erstellen
				var csvExportSchreiberEigenschaft = _ErstelleCsvExportSchreiberEigenschaft(serverParameter);

				// Note the argument order: the rows go in as positionen and the columns as the
				// last argument.
				_FuelleCsvExportSpalten(csvExportSchreiberEigenschaft, ergebnisListe, csvSpalten);

				_CsvExportierer.SchreibeCsvDatei(csvExportSchreiberEigenschaft);

				// A blank Dateiname after writing counts as failure; otherwise the path itself is
				// the success value.
				if (string.IsNullOrWhiteSpace(csvExportSchreiberEigenschaft.Dateiname))
				{
					return Ergebnis<string>.Fehlschlag(_ResourcenManager["CsvDateiKonnteNichtErstelltWerden"]);
				}

				return Ergebnis<string>.Erfolg(csvExportSchreiberEigenschaft.Dateiname);
			}
			catch (System.Exception ex)
			{
				// Covers the InvalidDataException for a missing base path as well; it is logged as
				// a warning and returned as an unexpected error.
				var userId = serverParameter == null ? string.Empty : serverParameter.UserId;
				LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, "Fehler beim Exportieren der Marktplatzpreisen als CSV.", userId, nameof(MpaAktionImplementation), ex);
				return Ergebnis<string>.UnerwarteterFehler(ex.Message);
			}
		}

		/// <summary>
		/// Adds one CSV column per definition, in the given order, and fills its rows from the
		/// positions.
		/// </summary>
		private void _FuelleCsvExportSpalten(ElvoNex.Tools.CsvExport.CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft, System.Collections.Generic.IReadOnlyCollection<MpaPreismodulArtikel> positionen, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, ListenDefinition>> ergebnisListe)
		{
			foreach (var spalte in ergebnisListe)
			{
				var anzeigeTyp = spalte.Value.Anzeigetyp;

				var propertyName = _CsvExportierer.ErmittlePropertyName(spalte.Value.BindingName,
				                                                        spalte.Value.Feldname,
				                                                        spalte.Value.ResourceKey);

				// Columns without a resolvable property are skipped, and so is the image name
				// column, which has no place in a text export.
				if (propertyName == null ||
					string.Equals(spalte.Value.Feldname, "aaus_bild_name"))
				{
					continue;
				}

				// The header text is looked up by ResourceKey, Sortierung keeps the definition
				// key, and the rows are materialized at once.
				csvExportSchreiberEigenschaft.Spalten.Add(new ElvoNex.Tools.CsvExport.CsvExportSchreiberSpalte
				{
					Kopfzeile = ElvoNex.Resourcen.StaticsResourcen.Resourcen[spalte.Value.ResourceKey],
					Sortierung = spalte.Key,
					Zeilen = _CsvExportierer.ErmittleZeilenFuerCsvExport(positionen, propertyName, anzeigeTyp).ToList()
				});
			}
		}

		/// <summary>
		/// File path from option 5002, article number format from option 189.
		/// </summary>
		private ElvoNex.Tools.CsvExport.CsvExportSchreiberEigenschaft _ErstelleCsvExportSchreiberEigenschaft(ServerParameter serverParameter)
		{
			var dateiPfad = _ErmittleDenExportDateinamen(serverParameter);
			var artikelNummernFormat = _OptiService.HoleStringWert(serverParameter, 189);

			var csvExportSchreiberEigenschaft = new ElvoNex.Tools.CsvExport.CsvExportSchreiberEigenschaft
			{
				Dateiname = dateiPfad,
				ArtikelNummernFormat = artikelNummernFormat
			};
			return csvExportSchreiberEigenschaft;
		}


		/// <summary>
		/// Ermittle den Dateinamen für den CSV Export. Der Dateiname setzt sich aus dem Transferpfad und dem Zusatzordner-Namen zusammen.
		/// </summary>
		/// <returns>Dateipfad für CSV Export</returns>
		/// <exception cref="System.IO.InvalidDataException"></exception>
		private string _ErmittleDenExportDateinamen(ServerParameter serverParameter)
		{
			// Example: a base path <base> gives <base>/Marktplatzpreise/Marktplatzpreise.csv; the
			// name is fixed, so each export targets the same file.
			var basisPfad = _OptiService.HoleStringWertMitDefault(serverParameter, 5002, string.Empty);
			if (string.IsNullOrEmpty(basisPfad))
			{
				// Null or empty counts as missing; the export method's catch turns this into an
				// error result.
				throw new System.IO.InvalidDataException("Der Transferpfad konnte nicht ermittelt werden.");
			}

			var zusatzordnerPfad = System.IO.Path.Combine(basisPfad, "Marktplatzpreise");
			var dateiPfad = System.IO.Path.Combine(zusatzordnerPfad, "Marktplatzpreise.csv");

			return dateiPfad;
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public MpaPreismodulArtikelErgebnis HolePreismodulArtikelFuerArtikelpruefung(ServerParameter serverParameter, Mpak aktion, int seitenzahl, System.Collections.Generic.IList<Ferg> fergliste, string sortierung)
		{
			try
			{
				// Article check variant: no refresh, and images may be requested, see
				// _HolePreismodulArtikelFuer.
				return _HolePreismodulArtikel(serverParameter, aktion, seitenzahl, fergliste, sortierung, false, true);
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
				return new MpaPreismodulArtikelErgebnis
				{
					Fehler = new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen")),
				};
			}
		}

		/// <summary>
		/// Loads the rows of one article (keyAgru) without paging or images; AktuelleSeitenzahl is
		/// left unset.
		/// </summary>
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public MpaPreismodulArtikelErgebnis HolePreismodulFurEinzelnenArtikel(ServerParameter serverParameter, Mpak aktion, System.Collections.Generic.IList<Ferg> fergliste, string sortierung, int keyAgru)
		{
			try
			{
				var listenDefinition = new GlobaleDefinitionen.Auswertung.Listen.MppaListenDefinitionen();

				var korrigierteSortierung = _ErstelleSortierungAus(fergliste, listenDefinition, sortierung);

				// Hidden entries are added for columns the caller did not send, see
				// _ErweitereUmFehlendeDefinitionen.
				var korrigierteFergliste = _ErweitereUmFehlendeDefinitionen(fergliste, listenDefinition);

				var ergebnisListe = _MpaPreismodulArtikelService.HoleMpaPreismodulArtikelFuer(serverParameter, korrigierteFergliste, aktion.mpak_key_mpak, korrigierteSortierung, keyAgru);

				// An empty or null list is reported as "FehlerBeimLadenPreisModulArtikel", with
				// the list still returned as Daten.
				return new MpaPreismodulArtikelErgebnis
				{
					Fehler = ergebnisListe != null && ergebnisListe.Any()
						         ? new FehlerObjekt()
						         : new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "FehlerBeimLadenPreisModulArtikel")),
					Daten = ergebnisListe,
				};
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
				return new MpaPreismodulArtikelErgebnis
				{
					Fehler = new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen")),
				};
			}
		}

		/// <summary>
		/// Optionally refreshes prices first; a refresh error returns the page number with no data,
		/// otherwise the page is sorted, the missing columns are added, and the page is fetched.
		/// </summary>
		private MpaPreismodulArtikelErgebnis _HolePreismodulArtikel(ServerParameter serverParameter, Mpak aktion, int seitenzahl, System.Collections.Generic.IList<Ferg> fergliste, string sortierung, bool update, bool mitBildFuerPrufung = false)
		{
			if (update)
			{
				var fehler = _SpeicherePreismodulArtikelUndAktualisierePreise(serverParameter, aktion, onlyUpdate: true);
				if (fehler.HatFehler())
				{
					return new MpaPreismodulArtikelErgebnis
					{
						Fehler = fehler,
						AktuelleSeitenzahl = seitenzahl,
					};
				}
			}

			// A new definitions instance is built on each call.
			var listenDefinition = new GlobaleDefinitionen.Auswertung.Listen.MppaListenDefinitionen();

			var korrigierteSortierung = _ErstelleSortierungAus(fergliste, listenDefinition, sortierung);

			var korrigierteFergliste = _ErweitereUmFehlendeDefinitionen(fergliste, listenDefinition);

			var ergebnisListe = _HolePreismodulArtikelFuer(serverParameter, aktion, seitenzahl, korrigierteFergliste, korrigierteSortierung, mitBildFuerPrufung);

			return new MpaPreismodulArtikelErgebnis
			{
				Fehler = ergebnisListe != null && ergebnisListe.Any()
					         ? new FehlerObjekt()
					         : new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "FehlerBeimLadenPreisModulArtikel")),
				AktuelleSeitenzahl = seitenzahl,
				Daten = ergebnisListe,
			};
		}

		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public FehlerObjekt SpeichereNeuePreisModulFuerEinzelnenArtikel(ServerParameter serverParameter, Mpak aktion, int keyAgru)
		{
			try
			{
				// Stores the parameters in the shared field, then saves price module articles for
				// this one article only.
				_MpaPreismodulArtikelHolenParameter = _ErstelleParameter(serverParameter, aktion);
				var fehler = _MpapService.SpeicherePreismodulArtikel(serverParameter, aktion, _MpaPreismodulArtikelHolenParameter.Where, _MpaPreismodulArtikelHolenParameter.AmplStatement, keyAgru);

				if (!fehler.HatFehler())
				{
					// keyAgru is set here, so the refresh is limited to this article and skips the
					// filter step and the existence check.
					fehler = _AktualisierePreiseUndBerechneteFelder(serverParameter, aktion, keyAgru);
				}

				return fehler;
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
				// The reply carries a FehlerNummer, not the exception text.
				return new FehlerObjekt(FehlerNummer.UnerwarteterFehler);
			}
		}


		/// <summary>
		/// Collects the field names of the columns that can be displayed, then lets the converter
		/// map the caller's sort string against them.
		/// </summary>
		private string _ErstelleSortierungAus(System.Collections.Generic.IEnumerable<Ferg> fergliste, GlobaleDefinitionen.Auswertung.Listen.MppaListenDefinitionen mppaListenDefinition, string sortierung)
		{
			var anzeigeSpalten = _ErmittleAnzeigeSpaltenFuerSortierung(fergliste, mppaListenDefinition);
			return _PreissortierungStringWandler.WandleSortierString(anzeigeSpalten, sortierung);
		}


		private System.Collections.Generic.IList<string> _ErmittleAnzeigeSpaltenFuerSortierung(System.Collections.Generic.IEnumerable<Ferg> fergListe, GlobaleDefinitionen.Auswertung.Listen.MppaListenDefinitionen listenDefinitionen)
		{
			// Keeps Ferg entries that have a definition and whose Feldname does not start with
			// "B:"; unknown references are dropped, duplicates are kept, and the order follows the
			// Ferg list.
			var listeFelder = fergListe.Where(x => listenDefinitionen.ContainsKey(x.ferg_listenreferenz) && !listenDefinitionen[x.ferg_listenreferenz].Feldname.StartsWith("B:"))
			                           .Select(x => listenDefinitionen[x.ferg_listenreferenz].Feldname).ToList();
			return listeFelder;
		}


		private System.Collections.Generic.IList<Ferg> _ErweitereUmFehlendeDefinitionen(System.Collections.Generic.IEnumerable<Ferg> fergliste, GlobaleDefinitionen.Auswertung.Listen.MppaListenDefinitionen mppaListenDefinition)
		{
			// Works on a copy, so the caller's list is not changed.
			var filterErgebnisListe = fergliste.ToList();
			var fehlendeDefinitionenDictionary = mppaListenDefinition.ErmittleFehlendeDefinitionen(filterErgebnisListe);
			// Each missing definition becomes a hidden "MPPA" entry, with its int key narrowed to
			// short.
			fehlendeDefinitionenDictionary.ToList().ForEach(f =>
			                                                filterErgebnisListe.Add(new Ferg
			                                                                        {
				                                                                        ferg_listenreferenz = (short)f.Key,
				                                                                        ferg_sichtbar = false,
				                                                                        ferg_listentyp = "MPPA",
			                                                                        }));
			return filterErgebnisListe;
		}

		private System.Collections.Generic.IList<MpaPreismodulArtikel> _HolePreismodulArtikelFuer(ServerParameter serverParameter, Mpak aktion, int seitenzahl, System.Collections.Generic.IList<Ferg> fergListe, string sortierString, bool mitBildFuerPrufung)
		{
			// Page numbers are 1-based: with the image column, page 1 starts at 0 and page 2 at
			// 500; without it, page 2 starts at 10000.
			var existiertBildnameInFerg = _ExistiertBildnameInFergliste(fergListe);
			var maxZeilen = _ErmittleMaxZeilen(existiertBildnameInFerg);
			var startVon = maxZeilen * (seitenzahl - 1);
			// Images are loaded only for the article check, and only when the image column is not
			// already part of the list.
			var holeBild = mitBildFuerPrufung && !existiertBildnameInFerg;
			return _MpaPreismodulArtikelService.HoleMpaPreismodulArtikelFuer(serverParameter, fergListe, aktion.mpak_key_mpak, startVon, maxZeilen, sortierString, holeBild);
		}

		private bool _ExistiertBildnameInFergliste(System.Collections.Generic.IEnumerable<Ferg> fergliste)
		{
			var mppaListenDefinitionen = new GlobaleDefinitionen.Auswertung.Listen.MppaListenDefinitionen();
			// Finds the key of the aaus_bild_name definition, ignoring case; if none matches,
			// FirstOrDefault yields a default pair, whose key is 0.
			var bildListenreference = mppaListenDefinitionen.FirstOrDefault(x => x.Value.Feldname.Equals("aaus_bild_name", System.StringComparison.OrdinalIgnoreCase)).Key;
			var existierendeBildFerg = fergliste.FirstOrDefault(x => x.ferg_listenreferenz == bildListenreference);
			return existierendeBildFerg != null;
		}

		private int _ErmittleMaxZeilen(bool fergBeinhaltetBildname)
		{
			// 500 rows with the image column, 10000 without.
			return fergBeinhaltetBildname ? _MaxZeilenMitBildern : _MaxZeilen;
		}

		private FehlerObjekt _SpeicherePreismodulArtikel(ServerParameter serverParameter, Mpak aktion)
		{
			// The parameters are stored in the shared field, then their Where and AmplStatement go
			// to the article save.
			_MpaPreismodulArtikelHolenParameter = _ErstelleParameter(serverParameter, aktion);
			return _MpapService.SpeicherePreismodulArtikel(serverParameter, aktion, _MpaPreismodulArtikelHolenParameter.Where, _MpaPreismodulArtikelHolenParameter.AmplStatement);
		}

		private MpaPreismodulArtikelHolenParameter _ErstelleParameter(ServerParameter serverParameter, Mpak aktion)
		{
			var vkNl = _HoleIposNl(serverParameter);
			// Option 5004 decides the bool that is passed to the parameter builder.
			return _MpaArtikelParameterErsteller.ErstelleParameterAus(aktion, vkNl);
		}

		private bool _HoleIposNl(ServerParameter serverParameter)
		{
			try
			{
				// A failed read is logged and treated as false, so building the parameters does
				// not stop.
				return _OptiService.HoleBoolWert(serverParameter, 5004);
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
				return false;
			}
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public ObservableCollection<PreisAenderungsMatrix> HoleReduzierungsMatrixListe(ServerParameter serverParameter, ReduzierungsMatrixTyp typ)
		{
			try
			{
				// Loads the reduction matrix list for the given type.
				return _ReduzierungsMatrixService.LadeListe(serverParameter, typ);
			}
			catch (System.Exception ex)
			{
				LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Reduzierungsmatrix");
			}

			// On failure this returns null, unlike the header lists, which return an empty
			// collection.
			return null;
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public Ergebnis<MarktplatzPreiseAktion> BerechneMarkplatzPreise(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
		{
			try
			{
				// For ReduzierungVkMerkmalsArtikel the selected positions' marketplace prices are
				// removed instead of being calculated; every other kind is recalculated per
				// position.
				var fehler = aktion.PreisBerechnung.ReduzierungsArt == MarktplatzVkReduzierungsArt.ReduzierungVkMerkmalsArtikel
					             ? _EntferneAusgewaehlteArtikel(serverParameter, aktion)
					             : _BerechneMarktplatzPreise(serverParameter, aktion);

				// _PruefeFehler returns a success holding an empty action on the good path; only
				// Fehlerhaft is evaluated.
				var ergebnis = _PruefeFehler(fehler, serverParameter, aktion.Kopf.mpak_nummer);
				if (ergebnis.Fehlerhaft())
				{
					return ergebnis;
				}

				// The header is saved only after the prices were handled without error.
				fehler = _SpeichereAktionKopfFuer(serverParameter, aktion);
				ergebnis = _PruefeFehler(fehler, serverParameter, aktion.Kopf.mpak_nummer);
				if (ergebnis.Fehlerhaft())
				{
					return ergebnis;
				}

				// Reloads header and positions, so the caller receives the stored values.
				return _ErstelleNeueAktionAus(serverParameter, aktion);
			}
			catch (System.Exception ex)
			{
				// Unexpected exceptions are logged as warnings and returned with their raw
				// message.
				LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, ex.Message, serverParameter.UserId, "IPOS");
				return Ergebnis<MarktplatzPreiseAktion>.Fehlschlag(new FehlerObjekt(ex.Message));
			}
		}

		private Ergebnis<MarktplatzPreiseAktion> _PruefeFehler(FehlerObjekt fehler, ServerParameter serverParameter, int mpakNummer)
		{
			if (fehler.HatFehler())
			{
				// The log text always names _BerechneMarktplatzPreise, also for the removal path
				// and the header save step.
				LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, $"Fehler in {nameof(MpaAktionImplementation)} - {nameof(_BerechneMarktplatzPreise)} Aktion {mpakNummer}: " +
						                                                fehler, serverParameter.UserId, "IPOS");

				// string.Format inserts the action number wherever the translated text has a {0}
				// placeholder.
				return Ergebnis<MarktplatzPreiseAktion>.Fehlschlag(new FehlerObjekt(string.Format(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen"), mpakNummer)));
			}

			return Ergebnis<MarktplatzPreiseAktion>.Erfolg(new MarktplatzPreiseAktion());
		}

		/// <summary>
		/// Removes the marketplace prices of every position in the action given by its key; used by
		/// the sum view.
		/// </summary>
		private FehlerObjekt _EntferneAllePreiseAusEinemArtikel(ServerParameter serverParameter, int aktionKey)
		{
			return _MpapService.AktualisiereMarktplatzpreiseEntferneAlleAusEinerAktion(serverParameter, aktionKey);
		}

		private FehlerObjekt _EntferneAusgewaehlteArtikel(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
		{
			// Removes marketplace prices only for the positions passed with the action.
			return _MpapService.AktualisiereMarktplatzpreiseEntferneAusgewaehlteArtikel(serverParameter, aktion.Positionen);
		}

		/// <summary>
		/// Per-position recalculation; the sum view uses the whole-action variant instead.
		/// </summary>
		private FehlerObjekt _BerechneMarktplatzPreise(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
		{
			return _MpaPreisaktualisierer.AktualisierePositionen(serverParameter, aktion);
		}

		private FehlerObjekt _SpeichereAktionKopfFuer(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
		{
			return _SpeichereKopf(serverParameter, aktion.Kopf);
		}

		private Ergebnis<MarktplatzPreiseAktion> _ErstelleNeueAktionAus(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
		{
			// HoleKopfFuer returns an empty Mpak rather than null on failure, so this branch fires
			// only on a null reply from the header service.
			var aktualisierterKopf = HoleKopfFuer(serverParameter, aktion.Kopf.mpak_key_mpak);
			if (aktualisierterKopf == null)
			{
				LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, $"Fehler in {nameof(MpaAktionImplementation)} - {nameof(_ErstelleNeueAktionAus)} Aktion {aktion.Kopf.mpak_nummer}: " +
						                                                "Aktion nicht gefunden.", serverParameter.UserId, "IPOS");

				return Ergebnis<MarktplatzPreiseAktion>.Fehlschlag(new FehlerObjekt(string.Format(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen"), aktion.Kopf.mpak_nummer)));
			}

			// Only the positions that were passed in are reloaded, not the whole action.
			var aktualisierteArtikelPositionen = _HolePositionenFuer(serverParameter, aktion);

			// No reloaded positions fails the whole calculation, even though prices and header
			// were already saved.
			if (aktualisierteArtikelPositionen == null || !aktualisierteArtikelPositionen.Any())
			{
				LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, $"Fehler in {nameof(MpaAktionImplementation)} - {nameof(_ErstelleNeueAktionAus)} Aktion {aktion.Kopf.mpak_nummer}: " +
						                                                "Artikel nicht gefunden.", serverParameter.UserId, "IPOS");

				return Ergebnis<MarktplatzPreiseAktion>.Fehlschlag(new FehlerObjekt(string.Format(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen"), aktion.Kopf.mpak_nummer)));
			}

			var aktualisierteAktion = new MarktplatzPreiseAktion
			{
				Kopf = aktualisierterKopf,
				Positionen = aktualisierteArtikelPositionen,
			};
			return Ergebnis<MarktplatzPreiseAktion>.Erfolg(aktualisierteAktion);
		}

		private System.Collections.Generic.IList<MpaPreismodulArtikel> _HolePositionenFuer(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
		{
			// Keys such as 11, 12 and 15 become "11,12,15" for the SelectIn filter; with no
			// positions the string is empty.
			var positionsIds = aktion.Positionen.Select(x => x.mpap_key_mpap);
			var positionsIdString = string.Join(",", positionsIds);

			var filter = new System.Collections.Generic.List<Filterkriterium>
			             {
				             new Filterkriterium
				             {
					             // Filter on mandant, action key and the list of position keys.
					             Filtertyp = Filtertyp.Exakt,
					             Operator = Operator.Gleich,
					             Tabellenfeld = "mpap_mandant",
					             Wert = serverParameter.Mandant,
				             },
				             new Filterkriterium
				             {
					             Filtertyp = Filtertyp.Exakt,
					             Operator = Operator.Gleich,
					             Tabellenfeld = "mpap_key_mpak",
					             Wert = aktion.Kopf.mpak_key_mpak,
				             },
				             new Filterkriterium
				             {
					             Filtertyp = Filtertyp.Exakt,
					             Operator = Operator.SelectIn,
					             Tabellenfeld = "mpap_key_mpap",
					             Wert = positionsIdString,
				             },
			             };

			var mpaPos = _MpapService.HoleAlleFuerFilter(serverParameter, filter);
			// Each Mpap becomes a slim article with keys, new VK, calculation fields and
			// weggefallen_am; all other properties keep their defaults.
			return mpaPos.Select(_ErstelleNeuenMpaPreismodulArtikel).ToList();
		}

		private MpaPreismodulArtikel _ErstelleNeuenMpaPreismodulArtikel(Mpap mpap)
		{
			return new MpaPreismodulArtikel
			{
				mpap_key_mpak = mpap.mpap_key_mpak,
				mpap_key_mpap = mpap.mpap_key_mpap,
				mpap_vk_neu = mpap.mpap_vk_neu,
				mpap_neu_kalkulation = mpap.mpap_neu_kalkulation,
				mpap_kalkulation = mpap.mpap_kalkulation,
				mpap_weggefallen_am = mpap.mpap_weggefallen_am,
			};
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public Ergebnis<Mpap> AktualisierePreiseFuerEinenArtikel(ServerParameter serverParameter, MpaPreismodulArtikel artikel)
		{
			// No try/catch here, so exceptions from the service reach the caller.
			return _MpapService.AktualisierePreiseFuerEinenArtikel(serverParameter, artikel);
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public FehlerObjekt SpeichereMarktplatzpreise(ServerParameter serverParameter, Mpak aktion)
		{
			// Unless marketplace prices are already stored, at least one position must come back
			// from HoleEinePositionMitVkNeuUngleichVkMp; otherwise a translated message is
			// returned and nothing is saved.
			if (aktion.mpak_status != (int) KalkulationsStatus.MarktplatzpreiseGespeichert)
			{
				var eigenePositionenVorhanden = _MpapService.HoleEinePositionMitVkNeuUngleichVkMp(serverParameter, aktion);
				if (eigenePositionenVorhanden == null || !eigenePositionenVorhanden.Any())
				{
					// string.Format with only a format argument returns the translated text
					// unchanged.
					return new FehlerObjekt(string.Format(_Uebersetze(serverParameter.Sprache, "MarktplatzpreiseVkNeuNichtEingegeben")));
				}
			}
			// The actual save is delegated to the Mppr service.
			return _MpprService.SpeichereMarktplatzpreise(serverParameter, aktion);
		}


		/// <inheritdoc />
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public MpaPreismodulArtikelSummeErgebnis BerechneMarkplatzPreiseFuerSummenansicht(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
		{
			try
			{
				// The sum view removes all prices of the action for ReduzierungVkMerkmalsArtikel,
				// and otherwise recalculates the whole action at once.
				FehlerObjekt fehler = aktion.PreisBerechnung.ReduzierungsArt == MarktplatzVkReduzierungsArt.ReduzierungVkMerkmalsArtikel
					                      ? _EntferneAllePreiseAusEinemArtikel(serverParameter, aktion.Kopf.mpak_key_mpak)
					                      : _BerechneMarktplatzPreiseFuerSummenansicht(serverParameter, aktion);

				// On success the check returns a result without Fehler assigned, so both null
				// checks must pass before an error is returned.
				var summeErgebnis = _PruefeSummeErgebnisFehler(fehler, serverParameter, aktion.Kopf.mpak_nummer);
				if (summeErgebnis != null && summeErgebnis.Fehler != null && summeErgebnis.Fehler.HatFehler())
				{
					return summeErgebnis;
				}

				// The header is saved only after the price step succeeded.
				fehler = _SpeichereAktionKopfFuer(serverParameter, aktion);
				summeErgebnis = _PruefeSummeErgebnisFehler(fehler, serverParameter, aktion.Kopf.mpak_nummer);
				if (summeErgebnis != null && summeErgebnis.Fehler != null && summeErgebnis.Fehler.HatFehler())
				{
					return summeErgebnis;
				}

				// Same option 26 mode and first-row choice as in HolePreismodulArtikelSumme.
				var optiWert = _OptiService.HoleIntWert(serverParameter, 26);
				var casted = (KalkulationsBerechnungsart)optiWert;
				var preisModulArtikel = _MpaPreismodulArtikelService.HolePreismodulArtikelSumme(serverParameter, aktion.Kopf.mpak_key_mpak, casted).FirstOrDefault();

				// Fehler here is the result of the header save, which has no error at this point.
				return new MpaPreismodulArtikelSummeErgebnis
					   {
				Fehler = fehler,
				SummenAlleArtikel = preisModulArtikel
					   };
			}
			catch (System.Exception ex)
			{
				// Raw exception message returned, logged as a warning.
				LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, ex.Message, serverParameter.UserId, "IPOS");
				return new MpaPreismodulArtikelSummeErgebnis
					   {
						   Fehler = new FehlerObjekt(ex.Message),
					   };
			}
		}

		/// <summary>
		/// Returns an empty result when there is no error; otherwise it logs and builds a
		/// translated message with the action number, followed by the FehlerObjekt's text.
		/// </summary>
		private MpaPreismodulArtikelSummeErgebnis _PruefeSummeErgebnisFehler(FehlerObjekt fehler, ServerParameter serverParameter, int mpakNummer)
		{
			if (fehler.HatFehler())
			{
				LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, $"Fehler in {nameof(MpaAktionImplementation)} - {nameof(_BerechneMarktplatzPreise)} Aktion {mpakNummer}: " +
						            fehler, serverParameter.UserId, "IPOS");
				return new MpaPreismodulArtikelSummeErgebnis
					   {
						   Fehler = new FehlerObjekt(string.Format(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen"), mpakNummer) + fehler)
					   };
			}

			return new MpaPreismodulArtikelSummeErgebnis();
		}

		private FehlerObjekt _BerechneMarktplatzPreiseFuerSummenansicht(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
		{
			// Recalculates the whole action, unlike AktualisierePositionen used by
			// BerechneMarkplatzPreise.
			return _MpaPreisaktualisierer.AktualisiereAktion(serverParameter, aktion);
		}
	}
}
