/*
 * Builds a new Agru article record from the data of one Brie record. Every Erstelle call first
 * validates the input and resets the derived fields. On the first call it also looks up, and then
 * keeps, whether the current mandant uses six-character FEDAS codes and, if so, the Fwgr mapping
 * list. For FEDAS, the code is split into its four parts and mapped to a Warengruppe through the
 * Fwgr list, falling back to the code's first three characters. InitialisiereImplementation hands
 * database access to the two services these lookups use.
 */
namespace Implementationen
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using GlobaleDefinitionen;
    using ElvoNex;
    using ElvoNex.Datenzugriff;
    using ElvoNex.Resourcen;

	/// <summary>
	/// Erstellt eine Argu anhand der Informationen, die in der Brie vorhanden sind. <para />
	/// </summary>
	public class AgruAusBrieErsteller : IAgruAusBrieErsteller
	{
		#region Felder

		private readonly IGebeService _GebeImplementation;
		private readonly IWinWaResourcenManager _ResourcenManager;
		private readonly IFwgrService _FwgrImplementaton;

		/// <summary>
		/// Null means not yet determined. Once set, it is kept for the life of the instance.
		/// </summary>
		private bool? _IstFedas;
		private int _AgruMatchcode;
		/// <summary>
		/// Loaded once, and only when FEDAS is in use.
		/// </summary>
		private List<Fwgr> _Fwgrliste;

		/// <summary>
		/// These fields are reset by _Initialisiere on each call and then read into the new Agru.
		/// </summary>
		private string _Wgru;
		private string _Fedas;
		private string _Kategorie;
		private string _Erlebnis;
		private string _Hauptgruppe;
		private string _Untergruppe;

		#endregion

		/// <summary>
		/// Konstruktor
		/// </summary>
		public AgruAusBrieErsteller()
			: this(new GebeImplementation(), new WinWaResourcenManager(), new FwgrImplementation())
		{
		}

		/// <summary>
		/// Konstruktor zu Testzwecken bzw mit DependencyInjection
		/// </summary>
		/// <param name="gebeImplementation">Geberschnittstelle</param>
		/// <param name="resourcenManager">ResourcenManager zum Holen der Programmtexte</param>
		/// <param name="fwgrImplementaton">Implementierung für die Schnittstelle IFwgrService</param>
		public AgruAusBrieErsteller(IGebeService gebeImplementation, IWinWaResourcenManager resourcenManager, IFwgrService fwgrImplementaton)
		{
			_GebeImplementation = gebeImplementation;
			_ResourcenManager = resourcenManager;
			_FwgrImplementaton = fwgrImplementaton;
		}

		/// <summary>
		/// Kapselt das initialisieren der Datenbankverbindung in dieser Klasse
		/// </summary>
		/// <param name="dbZugriff">Datenbankzugriff</param>
		public void InitialisiereImplementation(IDbZugriff dbZugriff)
		{
			// Both services get the same database access object.
			_GebeImplementation.InitialisiereImplementation(dbZugriff);
            _FwgrImplementaton.InitialisiereImplementation(dbZugriff);
		}

		/// <summary>
		/// Erstellt anhand der Informationen der übergebenen Brie ein Argu-Objekt.<para />
		/// Die Informationen in den Brieobjekten werden verwendet um die Argu-Eigenschaften zu befüllen, darüber hinaus gehend werden noch weitere vorgeschlagene
		/// Werte (standard-Werte bzw Erfahrungswerte) verwendet. <para />
		/// Das standard-Argu-Objekt soll bereits vollwertig verwendbar sein.
		/// </summary>
		/// <param name="serverParameter"><see cref="ServerParameter"/></param>
		/// <param name="keyGebe">gebe_key_gebe</param>
		/// <param name="jzkz">jzkz</param>
		/// <param name="keyMwkz">key_mwkz</param>
		/// <param name="brie">brie</param>
		/// <returns>Argu-Objekt</returns>
		public Agru Erstelle(ServerParameter serverParameter, byte keyGebe, byte jzkz, short keyMwkz, Brie brie)
		{
			// Must run first: it resets the per-call fields and loads the FEDAS flag and list that
			// the next step reads.
			_Initialisiere(serverParameter, brie);
			_ErmittelWarengruppeUndFedas(brie);
			// The saison parses work on non-null values only because _Initialisiere rejects null
			// brie_key_saison and brie_sais_sais.
			var argu = new Agru
			{
				agru_mandant = serverParameter.Mandant,
				agru_key_agru = brie.brie_key_agru,
				agru_matchcode =  _AgruMatchcode,
				agru_anr = brie.brie_anr,
				agru_key_gebe = keyGebe,
				agru_gg = brie.brie_gg,
				agru_warengrp = _Wgru,
                agru_key_lief = brie.brie_key_lief,
				agru_key_saison = Int16.Parse(brie.brie_key_saison.ToString()),
				agru_sais_saison = Byte.Parse(brie.brie_sais_sais.ToString()),
				agru_jzkz = jzkz,
				agru_bez = brie.brie_modell,
				agru_key_mwkz = keyMwkz,
				agru_limod = brie.brie_modell,
				agru_libez = brie.brie_modell,
				agru_memo = brie.brie_bemerkung,
				agru_erlebnis = _HoleWertOderNull(brie.brie_erle_erlebnis),
				agru_ettyp = _HoleWertOderNull(brie.brie_etiketten_typ),
				agru_trademark = _HoleWertOderNull(brie.brie_trmk_trademark),
				agru_fedas = _Fedas,
				agru_fkat = _Kategorie,
				agru_ferl = _Erlebnis,
				agru_fhpt = _Hauptgruppe,
				agru_funt = _Untergruppe,

				agru_risiko = "3",
				agru_anlagedatum = DateTime.Now,
				agru_editor = serverParameter.Editor,
				agru_editdat = DateTime.Now,
				
				Status = ElementStatus.Neu
			};

			return argu;
		}

		private void _ErmittelWarengruppeUndFedas(Brie brie)
		{
			// Without FEDAS, _Wgru keeps brie_warengrp as set in _Initialisiere, and the FEDAS
			// fields stay null.
			if (_IstFedas != true)
			{
				return;
			}
			
			if (brie.brie_warengrp.Length != 6)
			{
				throw new InvalidDataException(_ResourcenManager["FedasHatNichtDieKorrekteLaenge"]);
			}

			_Fedas = brie.brie_warengrp.Trim();
			// Example: "123456" gives category "1", Erlebnis "23", main group "45" and subgroup
			// "6".
			_Kategorie = _Fedas.Substring(0, 1);
			_Erlebnis = _Fedas.Substring(1, 2);
			_Hauptgruppe = _Fedas.Substring(3, 2);
			_Untergruppe = _Fedas.Substring(5, 1);

			// An exact match in the cached list decides the Warengruppe; if several entries match,
			// the first one wins.
			var fwgr = _Fwgrliste.FirstOrDefault(x => x.fwgr_fedas == _Fedas);

			if (fwgr != null)
			{
				_Wgru = fwgr.fwgr_warengrp;
				return;
			}

			// Example fallback: "123456" becomes Warengruppe "123".
			_Wgru = _Fedas.Substring(0, 3);
		}

		private void _PruefeObFedas(ServerParameter serverParameter)
		{
			if (_IstFedas != null)
			{
				return;
			}

			try
			{

				// Either a missing list or a missing entry for the current mandant throws. The
				// exception is logged and rethrown, so Erstelle fails and _IstFedas stays null,
				// which makes the next call query again.
				var gebeListe = _GebeImplementation.HoleAlle(serverParameter);

				if (gebeListe == null || !gebeListe.Any())
				{
					throw new InvalidDataException(_ResourcenManager["GebeKonntenNichtErmitteltWerden"]);
				}

				var gebe = gebeListe.FirstOrDefault(x => x.gebe_mandant == serverParameter.Mandant);

				if (gebe == null)
				{
					throw new InvalidDataException(_ResourcenManager["GebeKonntenNichtErmitteltWerden"]);
				}

				_IstFedas = gebe.gebe_fedas;
			}
			catch (Exception e)
			{
				LogSchreiber.SchreibeException(LogLevel.Fehler, e, "User", "AgruAusBrieErsteller");
				throw;
			}
		}

		private void _HoleFwgrliste(ServerParameter serverParameter)
		{
			// An empty Fwgr list counts as an error in FEDAS mode, because every lookup would fall
			// back to the first three characters.
			if (_Fwgrliste != null || _IstFedas != true)
			{
				return;
			}

			try
			{
				var fwgrListe = _FwgrImplementaton.HoleAlle(serverParameter);

				if (fwgrListe == null || !fwgrListe.Any())
				{
					throw new InvalidDataException(_ResourcenManager["FwgrKonntenNichtErmitteltWerden"]);
				}

				_Fwgrliste = fwgrListe.ToList();
			}
			catch (Exception e)
			{
				LogSchreiber.SchreibeException(LogLevel.Fehler, e, "User", "AgruAusBrieErsteller");
				throw;
			}
		}

		private string _HoleWertOderNull(string wert)
		{
			// Turns empty strings into null, so the optional Agru fields never hold "".
			return !string.IsNullOrEmpty(wert) ? wert : null;
		}

		private void _Initialisiere(ServerParameter serverParameter, Brie brie)
		{
			if (serverParameter == null)
			{
				throw new ArgumentException("serverParameter");
			}

			if (brie == null)
			{
				throw new ArgumentException("brie");
			}

			if (brie.brie_sais_sais == null)
			{
				throw new ArgumentException("brie_sais_sais");
			}

			if (brie.brie_key_saison == null)
			{
				throw new ArgumentException("brie_key_saison");
			}

			if (brie.brie_matchcode == null)
			{
				throw new ArgumentException("brie_matchcode");
			}

			// Safe because brie_matchcode was checked for null just above.
			_AgruMatchcode = brie.brie_matchcode.Value;
			_Wgru = brie.brie_warengrp;
			_Fedas = null;
			_Kategorie = null;
			_Erlebnis = null;
			_Hauptgruppe = null;
			_Untergruppe = null;

			// The culture is set before any resource lookup, so the error texts that follow are in
			// the user's language.
			_ResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
			_PruefeObFedas(serverParameter);
			_HoleFwgrliste(serverParameter);
		}
	}
}
