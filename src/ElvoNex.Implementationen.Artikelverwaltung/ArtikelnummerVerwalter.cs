/*
 * Builds article numbers by joining, without separators, the texts returned by an ordered list of
 * number components that a factory creates from the layout rows sorted by position. The
 * constructor sorts the layout first and then builds the components, and later calls read that
 * component list. The public methods compute a number, may assign a new running number when an
 * existing article's number changed, and write the result into the article, capped at 16
 * characters, with a changed status. They also report the width and one-based start of a property
 * within the number. Warnings for empty numbers, numbers with spaces and failed components are
 * logged only while BeiFehlerInIlogSchreiben is set.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using global::GlobaleDefinitionen;

	public class ArtikelnummerVerwalter : IArtikelnummerVerwalter
	{
		#region ArtikelnummerBestandteile zur Ermittlung der Artikelnummer

		/// <summary>
		/// The cap is applied only when the number is written into the article, so the Ermittle
		/// methods can return longer strings.
		/// </summary>
		private const int _MaxLaengeArtikelnummer = 16;

		/// <summary>
		/// The list order sets the segment order in the joined number and each segment's position.
		/// </summary>
		private IList<IArtikelnummerBestandteil> _ArtikelnummerBestandteile;

		/// <summary>
		/// Gibt an, ob Fehler beim Ermitteln der Artikelnummer ins Log geschrieben werden.
		/// </summary>
		public bool BeiFehlerInIlogSchreiben { get; set; }

		/// <summary>
		/// Wird an den Bestandteil der laufenden Nummer als StartwertIstNull weitergegeben.
		/// </summary>
		public bool LfdNrIstNull { get; set; }

		/// <summary>
		/// Stays null when the given layout is null or empty, and the factory then receives null.
		/// </summary>
		protected ObservableCollection<Arau> _ArtikelnummerAufbau;

		private readonly IArtikelnummerBestandteileFabrik _ArtikelnummerBestandteileFabrik;

		#endregion

		#region Konstruktoren

		public ArtikelnummerVerwalter(ObservableCollection<Arau> aufbau) : this(aufbau, new ArtikelnummerBestandteileFabrik())
		{
		}

		public ArtikelnummerVerwalter(ObservableCollection<Arau> aufbau, IArtikelnummerBestandteileFabrik artikelnummerBestandteileFabrik)
		{
			_ArtikelnummerBestandteileFabrik = artikelnummerBestandteileFabrik;
			// Logging is on by default and can be switched off later through the property.
			BeiFehlerInIlogSchreiben = true;
			if (_DerArtikelnummerAufbauIstGueltig(aufbau))
			{
				_UebernehmeSortiertenArtikelnummerAufbau(aufbau);
			}

			// Runs after sorting so that the factory sees the rows in ascending arau_position
			// order.
			_InitialisiereArtikelnummerBestandteile();
		}

		#endregion

		/// <summary>
		/// Breite von einer bestimmten Eigenschaft
		/// </summary>
		/// <param name="eigenschaft"></param>
		/// <returns>Wenn die Eigenschaft nicht für die Artikelnummer berücksichtigt wird, wird 0 returniert.</returns>
		public int ErmittleEigenschaftsbreiteFuer(Artikeleigenschaft eigenschaft)
		{
			// This guard keeps Single from throwing when no component has the property. Single
			// still throws if two components share it.
			if (!_EigenschaftIstBestandteilDerArtikelnummer(eigenschaft))
			{
				return 0;
			}

			return _ErmittleEigenschaftsbreite(eigenschaft);
		}

		/// <summary>
		/// Start Position von einer bestimmten Eigenschaft.
		/// </summary>
		/// <param name="eigenschaft"></param>
		/// <returns>Wenn die Eigenschaft nicht für die Artikelnummer berücksichtigt wird, wird 0 returniert.</returns>
		public int ErmittleStartPositionVon(Artikeleigenschaft eigenschaft)
		{
			if (!_EigenschaftIstBestandteilDerArtikelnummer(eigenschaft))
			{
				return 0;
			}

			// Converts the zero-based Startindex to a one-based position, for example Startindex 4
			// gives 5.
			return _ErmittleStartPositionVon(eigenschaft);
		}

		/// <summary>
		/// Ermittelt die Artikelnummern Informationen aus den übergebenen Artikel.
		/// Der Artikel wird nicht manipuliert.
		/// </summary>
		/// <param name="parameter">Server Parameter</param>
		/// <param name="artikel">Artikel</param>
		/// <returns>Artikelnummer Informationen.</returns>
		public ArtikelnummerInformation ErmittleArtikelnummerInformationenAus(ServerParameter parameter, Artikel artikel)
		{
			string artikelnummer = artikel.Grunddaten.agru_anr;
			if (string.IsNullOrEmpty(artikelnummer))
			{
				// An empty number becomes one blank per layout row, not per character. For
				// example, three rows give "   ".
				artikelnummer = new string(' ', _ArtikelnummerAufbau == null ? 0 : _ArtikelnummerAufbau.Count); ;
			}

			ArtikelnummerInformation artikelnummerInformation = new ArtikelnummerInformation
			{
				Artikel = artikel,
				Artikelnummer = artikelnummer,
				EigenschaftsInformationen = new List<EigenschaftsInformation>()
			};

			// Each component writes its part into the shared information object in list order.
			foreach (var artikelNummerBestandteil in _ArtikelnummerBestandteile)
			{
				artikelNummerBestandteil.Setze(parameter, artikelnummerInformation);
			}

			return artikelnummerInformation;
		}

		/// <summary>
		/// Ermittelt die Artikelnummer anhand vom Aufbau aus der Tabelle Arau.
		/// </summary>
		/// <param name="parameter">Server Parameter</param>
		/// <param name="artikel">Artikel</param>
		/// <param name="lfdnrZuruecksetzen">Wird nicht ausgewertet.</param>
		/// <returns>Artikelnummer.</returns>
		public string ErmittleArtikelnummer(ServerParameter parameter, Artikel artikel, bool lfdnrZuruecksetzen)
		{
			// lfdnrZuruecksetzen is ignored here, and this method neither logs nor assigns a new
			// running number.
			return _ErmittleArtikelnummerAus(parameter, artikel);
		}

		public string ErmittleArtikelnummerAus(ServerParameter parameter, Artikel artikel, bool lfdnrZuruecksetzen)
		{
			var neueArtikelnummer = _ErmittleArtikelnummerAus(parameter, artikel);
			if (BeiFehlerInIlogSchreiben)
			{
				// The check runs on the first computed number, so a number recomputed later is not
				// logged.
				_PruefeNeueArtikelNummerUndGibFehlerAus(parameter, neueArtikelnummer);
			}

			if (_LaufendeNrMussNichtNeuVergebenWerden(artikel, neueArtikelnummer, lfdnrZuruecksetzen))
			{
				return neueArtikelnummer;
			}

			return _VergebeNeueLaufendeNrUndErmittleNeueArtikelnummer(parameter, artikel, neueArtikelnummer);
		}

		public string ErmittleLfdNrAusDerArtikelnummer(string artikelnummer)
		{
			return _ErmittleLfdNrAusDerArtikelnummer(artikelnummer);
		}

		private void _PruefeNeueArtikelNummerUndGibFehlerAus(ServerParameter parameter, string neueArtikelNummer)
		{
			if (string.IsNullOrEmpty(neueArtikelNummer))
			{
				LogSchreiber.SchreibeLogEintrag(LogLevel.Warn, "Fehler beim Erstellen der Artikelnummer im ArtikelnummerVerwalter, ErmittleArtikelnummerAus. Die neue Artikelnummer ist leer", parameter.UserId, "IPOS", null);
				return;
			}

			if (neueArtikelNummer.Contains(" "))
			{
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warn, string.Format("Fehler beim Erstellen der Artikelnummer im ArtikelnummerVerwalter, ErmittleArtikelnummerAus. Die neue Artikelnummer enthält Leerzeichen. Neue Artikelnummer '{0}'", neueArtikelNummer), parameter.UserId, "IPOS", null);
			}
		}

		private bool _LaufendeNrMussNichtNeuVergebenWerden(Artikel artikel, string neueArtikelNummer, bool lfdnrZuruecksetzen)
		{
			// Keeps the number when the article is new, when the computed number equals the stored
			// one, or when no reset was requested. Only an existing article with a changed number
			// and a reset request goes on to renumbering.
			return _ArtikelIstHinzugefuegt(artikel) || 
				_ArtikelnummerHatSichNichtGeaendert(artikel.Grunddaten.agru_anr, neueArtikelNummer) || 
				!lfdnrZuruecksetzen;
		}

		private string _VergebeNeueLaufendeNrUndErmittleNeueArtikelnummer(ServerParameter parameter, Artikel artikel, string neueArtikelNummer)
		{
			// A running number entered by hand is kept, and the already computed number is
			// returned.
			if (_LaufendeNrWurdeManuellEingegeben(artikel))
			{
				return neueArtikelNummer;
			}

			// Overwrites the article's Lfdnr, for example with "0001" for a width of 4, then
			// recomputes so that the running-number segment reflects it.
			artikel.Lfdnr = _ErstelleStartwertFuerLaufendeNummer();
			return _ErmittleArtikelnummerAus(parameter, artikel);
		}

		private bool _LaufendeNrWurdeManuellEingegeben(Artikel artikel)
		{
			var artikelnummerLfdnr = _ErmittleLfdNrAusDerArtikelnummer(artikel.Grunddaten.agru_anr);
			// Counts as manual when Lfdnr is set and differs from the slice of the stored number.
			// For example, with stored "AB0007", Startindex 2 and Laenge 4, the slice is "0007",
			// so a Lfdnr of "0012" is manual.
			return !string.IsNullOrEmpty(artikel.Lfdnr) && !artikel.Lfdnr.Equals(artikelnummerLfdnr);
		}

		private string _ErmittleArtikelnummerAus(ServerParameter parameter, Artikel artikel)
		{
			List<string> artikelteile = new List<string>();
			foreach (var artikelNummerBestandteil in _ArtikelnummerBestandteile)
			{
				// The flag is copied into the component before every evaluation, so a change to
				// LfdNrIstNull applies on the next computation.
				if (artikelNummerBestandteil is ArtikelnummerBestandteilLfdNr)
				{
					(artikelNummerBestandteil as ArtikelnummerBestandteilLfdNr).StartwertIstNull = LfdNrIstNull;
				}
				Ergebnis<string> ergebnis = artikelNummerBestandteil.Ermittle(parameter, artikel);
				// Content is added even when the component failed, so the failure shows only in
				// the log.
				artikelteile.Add(ergebnis.Inhalt);
				if (BeiFehlerInIlogSchreiben && !ergebnis.Erfolgreich())
				{
					LogSchreiber.SchreibeLogEintrag(LogLevel.Warn, string.Format("Fehler beim Ermitteln eines Bestandteils für die Artikelnummer im ArtikelnummerVerwalter, _ErmittleArtikelnummerAus. Der Bestandteil für '{0}' konnte nicht ermittelt werden.", artikelNummerBestandteil.Artikeleigenschaft), parameter.UserId, "IPOS", null);
				}
			}

			return string.Join(string.Empty, artikelteile);
		}

		/// <summary>
		/// Aktualisiert den Artikel bei Änderungen beim Aufbau/Format der Artikelnummer.
		/// </summary>
		public void SetzeArtikelnummerIn(ServerParameter parameter, Artikel artikel, bool lfdnrZuruecksetzen)
		{
			// Throws ArgumentNullException for a null parameter or article before any number is
			// computed.
			_PruefeParameter(parameter, artikel);
			_AktualisiereArtikelBeiAenderungDerArtikelnummer(parameter, artikel, lfdnrZuruecksetzen);
		}

		private void _AktualisiereArtikelBeiAenderungDerArtikelnummer(ServerParameter parameter, Artikel artikel, bool lfdnrZuruecksetzen)
		{
			// Uses the full public path, including logging and possible renumbering.
			var neueArtikelnummer = ErmittleArtikelnummerAus(parameter, artikel, lfdnrZuruecksetzen);
			// When the number is unchanged, the article is left untouched, with no flag and no
			// status change.
			if (_ArtikelnummerHatSichNichtGeaendert(artikel.Grunddaten.agru_anr, neueArtikelnummer))
			{
				return;
			}

			_AktualisiereArtikel(artikel, neueArtikelnummer);
		}

		private bool _ArtikelnummerHatSichNichtGeaendert(string artikelnummerAlt, string artikelnummerNeu)
		{
			// A null stored number counts as empty, so Equals cannot throw. An empty computed
			// number then counts as unchanged.
			if (string.IsNullOrEmpty(artikelnummerAlt))
			{
				artikelnummerAlt = string.Empty;
			}

			return artikelnummerAlt.Equals(artikelnummerNeu);
		}

		private void _AktualisiereArtikel(Artikel artikel, string artikelnummer)
		{
			// The flag is set even when truncation below makes the stored value equal the old one.
			artikel.ArtikelnummerHatSichGeaendert = true;
			_UebernehmeArtikelnummer(artikel, artikelnummer);

			// New articles keep their NEU status, so an insert is not turned into an update.
			if (!_ArtikelIstHinzugefuegt(artikel))
			{
				_SetzeElementStatusAufVeraendert(artikel);
			}
		}

		private void _UebernehmeArtikelnummer(Artikel artikel, string artikelnummer)
		{
			if (artikelnummer.Length > _MaxLaengeArtikelnummer)
			{
				// For example, a 20-character number keeps its first 16 characters.
				artikelnummer = artikelnummer.Substring(0, _MaxLaengeArtikelnummer);
			}

			artikel.Grunddaten.agru_anr = artikelnummer;
		}

		private bool _ArtikelIstHinzugefuegt(Artikel artikel)
		{
			return artikel.Status == ElementStatus.NEU;
		}

		private void _SetzeElementStatusAufVeraendert(Artikel artikel)
		{
			// The header data, the variant and the article itself are all marked as changed.
			artikel.Grunddaten.Status = ElementStatus.VERAENDERT;
			artikel.Ausfuehrung.Status = ElementStatus.VERAENDERT;
			artikel.Status = ElementStatus.VERAENDERT;
		}

		private bool _EigenschaftIstBestandteilDerArtikelnummer(Artikeleigenschaft eigenschaft)
		{
			// Returns false while the component list is null, which keeps the callers from running
			// Single on it.
			return _ArtikelnummerBestandteile != null && _ArtikelnummerBestandteile.Any(x => x.Artikeleigenschaft.Equals(eigenschaft));
		}

		private int _ErmittleStartPositionVon(Artikeleigenschaft eigenschaft)
		{
			return _ArtikelnummerBestandteile.Single(x => x.Artikeleigenschaft.Equals(eigenschaft)).Startindex + 1;
		}

		private int _ErmittleEigenschaftsbreite(Artikeleigenschaft eigenschaft)
		{
			return _ArtikelnummerBestandteile.Single(x => x.Artikeleigenschaft.Equals(eigenschaft)).Laenge;
		}

		private void _InitialisiereArtikelnummerBestandteile()
		{
			_ArtikelnummerBestandteile = _ArtikelnummerBestandteileFabrik.ErzeugeFuer(_ArtikelnummerAufbau);
		}

		private void _UebernehmeSortiertenArtikelnummerAufbau(IEnumerable<Arau> aufbau)
		{
			// Copies the rows into a new collection sorted ascending, so the caller's collection
			// keeps its order.
			_ArtikelnummerAufbau = new ObservableCollection<Arau>(aufbau.OrderBy(x => x.arau_position));
		}

		private bool _DerArtikelnummerAufbauIstGueltig(ObservableCollection<Arau> aufbau)
		{
			return aufbau != null && aufbau.Count > 0;
		}

		private string _ErstelleStartwertFuerLaufendeNummer()
		{
			IArtikelnummerBestandteil artikelnummerBestandteilLfdnr = _ErmittleArtikelnummerBestandteilFuer(Artikeleigenschaft.Lfdnr);
			// Pads to the component width, for example a width of 5 gives "00001". A width of 1 or
			// less gives "1".
			return "1".PadLeft(artikelnummerBestandteilLfdnr.Laenge, '0');
		}

		private IArtikelnummerBestandteil _ErmittleArtikelnummerBestandteilFuer(Artikeleigenschaft artikeleigenschaft)
		{
			// Returns the first match, or null when no component has the property.
			return _ArtikelnummerBestandteile.FirstOrDefault(x => x.Artikeleigenschaft == artikeleigenschaft);
		}

		private string _ErmittleLfdNrAusDerArtikelnummer(string artikelnummer)
		{
			IArtikelnummerBestandteil artikelnummerBestandteilLfdnr =
				_ErmittleArtikelnummerBestandteilFuer(Artikeleigenschaft.Lfdnr);
			// A null or empty number yields an empty slice before Substring is reached.
			if (string.IsNullOrEmpty(artikelnummer))
			{
				return string.Empty;
			}

			// Cuts the running number out at the component's zero-based position and width.
			return artikelnummer.Substring(artikelnummerBestandteilLfdnr.Startindex, artikelnummerBestandteilLfdnr.Laenge);
		}

		private void _PruefeParameter(ServerParameter parameter, Artikel artikel)
		{
			if (parameter == null)
			{
				throw new ArgumentNullException("parameter");
			}

			if (artikel == null)
			{
				throw new ArgumentNullException("artikel");
			}
		}
	}
}
