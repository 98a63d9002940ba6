/*
 * Changes the season of a list of articles, and the season of orders. For articles, a number
 * manager is built once per call. Each key is then loaded as an original article, given the season
 * key and its jzkz value, assigned an article number, marked as changed and saved. Keys whose save
 * reports an error are collected and returned. The per-call inputs and the current article live in
 * instance fields set by _Initialisiere, so the private steps depend on that call order. Order
 * season changes are passed straight to the Bkop service.
 */
using System.Collections.Generic;
using ElvoNex;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen.Artikelverwaltung;

namespace Implementationen
{
	public class AnbSaisonAenderungDurchfuehrer : IAnbSaisonAenderungDurchfuehrer
	{
		/// <summary>
		/// Default wiring with concrete services; the second constructor takes the same four
		/// services so they can be injected.
		/// </summary>
		public AnbSaisonAenderungDurchfuehrer()
			:this(
				new AenderungsErmittler(), 
				new ArtikelnummerVerwalterErzeuger(), 
				new ArtikeldatenImplementation(), 
				new BkopImplementation()) {}

		public AnbSaisonAenderungDurchfuehrer(
			IAenderungsErmittler aenderungsErmittler, 
			IArtikelnummerVerwalterErzeuger artikelnummerVerwalterErzeuger,
			IArtikeldatenService artikeldatenService,
			IBkopService bkopService)
		{
			_AenderungsErmittler = aenderungsErmittler;
			_ArtikelnummerVerwalterErzeuger = artikelnummerVerwalterErzeuger;
			_ArtikeldatenService = artikeldatenService;
			_BkopImplementation = bkopService;
		}

		/// <summary>
		/// Ändern die Saison von Artikeln
		/// </summary>
        public IList<int> AktualisiereArtikelSaison(ServerParameter serverParameter, Sais saison, IList<int> artikel, AenderungsInfo info, bool laufendeNummerZurueckSetzen)
		{
			_LaufendeNummerZurueckSetzen = laufendeNummerZurueckSetzen;
			_Initialisiere(serverParameter, saison, artikel, info);
			_FuehreAus();
			// An empty list means every article was saved; otherwise it holds the keys whose save
			// reported an error.
			return _ArtikelFehlerListe;
		}

		/// <summary>
		/// Ändert die Saison von Aufträgen
		/// </summary>
		public FehlerObjekt AktualisiereAuftragsSaison(ServerParameter serverParameter, int saison, IList<int> bestellNummern)
		{
			return _BkopImplementation.AktualisiereAuftragsSaison(serverParameter, saison, bestellNummern);
		}

		private void _Initialisiere(ServerParameter serverParameter, Sais sais, IList<int> artikel, AenderungsInfo info)
		{
			_ServerParameter = serverParameter;
			_Saison = sais;
			_ArtikelListe = artikel;
			_Info = info;
			// A fresh error list is started on every call, so keys from an earlier call are not
			// carried over.
			_ArtikelFehlerListe = new List<int>();
		}

		private void _FuehreAus()
		{
			_ErstelleArtikelnummerVerwalter();
			// If creating the number manager reported errors, no article is processed and every
			// requested key is returned as failed; for example, input [5, 9] yields [5, 9].
			if (_ArtikelnummerVerwalterErzeuger.Fehler.HatFehler())
			{
				_ArtikelFehlerListe = new List<int>(_ArtikelListe);
                LogSchreiber.SchreibeLogEintrag (LogLevel.Fatal, "Fehler beim Erstellen des ArtikelnummerVerwalters", _ServerParameter.UserId, "AnbSaisonAenderungDurchfuehrer");
                return;
			}
			foreach (int keyAgru in _ArtikelListe)
			{
				_AktualisiereSaisonFuer(keyAgru);
			}
		}

		private void _ErstelleArtikelnummerVerwalter()
		{
			_ArtikelnummerVerwalter = _ArtikelnummerVerwalterErzeuger.Erzeuge(_ServerParameter);
		}

		private void _AktualisiereSaisonFuer(int keyAgru)
		{
			_ErstelleArtikel(keyAgru);
			_TrageSaisonInAktikelEin();
			_ErmittleArtikelnummer();
			_AktualisiereSaison();
		}

		private void _ErstelleArtikel(int keyAgru)
		{
			// Every article is loaded with the fixed _KeyAaus of 1.
			_Artikel = _AenderungsErmittler.LadeOriginalartikel(_ServerParameter, keyAgru, _KeyAaus);
		}

		private void _TrageSaisonInAktikelEin()
		{
			_Artikel.Grunddaten.agru_key_saison = _Saison.sais_key_saison;
			_Artikel.Grunddaten.agru_jzkz = _Saison.sais_jzkz;
		}

		private void _ErmittleArtikelnummer()
		{
			_ArtikelnummerVerwalter.SetzeArtikelnummerIn(_ServerParameter, _Artikel, _LaufendeNummerZurueckSetzen);
		}
		
		private void _AktualisiereSaison()
		{
			_SetzeStatusUndAenderungsInfo();
			var fehlerObjekt = _ArtikeldatenService.SpeichereArtikelUndAendereungen(_ServerParameter, _Artikel);
			if (fehlerObjekt.HatFehler())
			{
				// The recorded key is taken from the loaded article's data, not from the loop
				// variable.
				_ArtikelFehlerListe.Add(_Artikel.Grunddaten.agru_key_agru);
			}
		}

		private void _SetzeStatusUndAenderungsInfo()
		{
			// Marks the data as changed while setting the image status to Unveraendert, and
			// attaches the caller's change info before the save.
			_Artikel.Status = ElementStatus.Geaendert;
			_Artikel.Ausfuehrung.BildStatus = ElementStatus.Unveraendert;
			_Artikel.AenderungsInfo = _Info;
		}

		private const byte _KeyAaus = 1;
		
		private readonly IArtikelnummerVerwalterErzeuger _ArtikelnummerVerwalterErzeuger;
		private readonly IAenderungsErmittler _AenderungsErmittler;
		private readonly IArtikeldatenService _ArtikeldatenService;
		private readonly IBkopService _BkopImplementation;

		private ServerParameter _ServerParameter;
		private IArtikelnummerVerwalter _ArtikelnummerVerwalter;
		private Sais _Saison; 
		private IList<int> _ArtikelListe;
        private AenderungsInfo _Info;
		private IList<int> _ArtikelFehlerListe;
		private Artikeldaten _Artikel;
		private bool _LaufendeNummerZurueckSetzen;
	}
}
