/*
 * Assembles the rows of the article-management list. It loads the articles that match a filter
 * list, then for each article gathers the NOS status, the stock figures, the supplier, the article
 * actions and the marketplaces from separate services, and wraps them in one AvwArtikel. Both list
 * operations go through HoleAlleFuerFilter, which fills _Artikeldaten and then rebuilds
 * _AvwArtikel from it. The booking process in _AktuellerVorgang is instance state that only
 * HoleAlleFuerFilterUndVorgang sets, so a direct call to HoleAlleFuerFilter reuses whatever an
 * earlier call left; with none set, the stock figures stay null. Failures in the list operations
 * are logged and answered with an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;
using ElvoNex;

namespace Implementationen
{
	/// <summary>
	/// WCF puts exception details into the faults sent to clients; this matters for
	/// HoleAlleDatumswerteVonZukuenftigenPreisen, which does not catch its own exceptions.
	/// </summary>
	[ServiceBehavior(IncludeExceptionDetailInFaults = true)]
	public class AvwArtikelImplementation : ImplementationenBasis<AvwArtikel, IAvwArtikelMapper>, IAvwArtikelService
	{
		private readonly IArtikeldatenService _ArtikeldatenImplementation;
		private readonly IGGService _GGImplementation;
		private readonly INosArtikelVerwaltungService _NosArtikelVerwaltungImplementation;
		private readonly IErmittlerLieferantFuerDispoKonditionenService _ErmittlerLieferantFuerDispoKonditionen;
		private readonly IArtikelAktionService _ArtikelAktionService;
		private readonly IMaplService _MarktplaetzeService;

		#region private Felder

		/// <summary>
		/// Articles from the most recent filter query; each one becomes exactly one AvwArtikel.
		/// </summary>
		private ObservableCollection<Artikel> _Artikeldaten;
		private VorgangAuswahl[] _VorgangIDs;
		/// <summary>
		/// Result of the most recent build; it is replaced on every call, and the caller receives
		/// this same collection.
		/// </summary>
		private ObservableCollection<AvwArtikel> _AvwArtikel;
		/// <summary>
		/// Null until HoleAlleFuerFilterUndVorgang runs; while null, _HoleBestaende skips loading
		/// stock figures.
		/// </summary>
		private BuchungsVorgaenge? _AktuellerVorgang;
		private SichtbareSpaltenArt _SichtbareSpalten;

		#endregion

		/// <summary>
		/// Wires the concrete service implementations; the second constructor takes the same
		/// dependencies, so they can be swapped for other implementations.
		/// </summary>
		public AvwArtikelImplementation()
			:this(new AvwArtikelMapper(),
			      new ArtikeldatenImplementation(), 
			      new ElvoNex.Implementationen.Artikelverwaltung.Groessengrid.GGImplementation(),
			      new NosArtikelVerwaltungImplementation(), 
			      new ErmittlerLieferantFuerDispoKonditionen(), 
				  new ArtikelAktionenImplementation(),
				  new MaplImplementation())
		{}

		public AvwArtikelImplementation(IAvwArtikelMapper mapper, IArtikeldatenService artikeldatenImplementation, IGGService ggImplementation, INosArtikelVerwaltungService nosArtikelVerwaltungImplementation, IErmittlerLieferantFuerDispoKonditionenService ermittlerLieferantFuerDispoKonditionen, IArtikelAktionService artikelAktionService, IMaplService marktplaetzeService)
			: base(mapper)
		{
			_ArtikeldatenImplementation = artikeldatenImplementation;
			_GGImplementation = ggImplementation;
			_NosArtikelVerwaltungImplementation = nosArtikelVerwaltungImplementation;
			_ErmittlerLieferantFuerDispoKonditionen = ermittlerLieferantFuerDispoKonditionen;
			_ArtikelAktionService = artikelAktionService;
			_MarktplaetzeService = marktplaetzeService;
		}

		#region Interface-Implementierung IAvwArtikelService

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public ObservableCollection<AvwArtikel> HoleAlleFuerFilterUndVorgang(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien, BuchungsVorgaenge aktuellerVorgang, SichtbareSpaltenArt sichtbareSpalten)
		{
			try
			{
				// Both values are stored before delegating because the per-article steps read them
				// from the instance and not from parameters. They stay set for later calls.
				_AktuellerVorgang = aktuellerVorgang;
				_SichtbareSpalten = sichtbareSpalten;

				return HoleAlleFuerFilter(serverParameter, filterkriterien);
			}
			catch (Exception e)
			{
				LogSchreiber.SchreibeException(e, serverParameter.UserId, "IPOS");
				return new ObservableCollection<AvwArtikel>();
			}
		}

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public override ObservableCollection<AvwArtikel> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien)
		{
			try
			{
				// The article list must be loaded first, since building the AvwArtikel rows only
				// reads _Artikeldaten.
				_ErzeugeArtikeldatenListe(parameter, filterkriterien);
				_ErstelleAvwArtikel(parameter);

				return _AvwArtikel;
			}
			catch (Exception e)
			{
				LogSchreiber.SchreibeException(e, parameter.UserId, "IPOS");
				return new ObservableCollection<AvwArtikel>();
			}
		}

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public IList<DateTime> HoleAlleDatumswerteVonZukuenftigenPreisen(ServerParameter serverparameter, int keyAgru, byte keyAaus)
		{
		    return _ArtikeldatenImplementation.HoleAlleDatumswerteVonZukuenftigenPreisen(serverparameter, keyAgru, keyAaus);
		}

		#endregion

		#region Erstellen AvwArtikel

		private void _ErzeugeArtikeldatenListe(ServerParameter parameter, IList<Filterkriterium> filterkriterien)
		{
		    _Artikeldaten = _ArtikeldatenImplementation.HoleAlleFuerFilter(parameter, filterkriterien);
		}

		private void _ErstelleAvwArtikel(ServerParameter parameter)
		{
			// A fresh collection is created each time, so rows from a previous call never
			// accumulate.
			_ErzeugeNeuenAvwArtikel();
			_FuegeArtikeldatenInAvwArtikelEin(parameter);
		}

		private void _ErzeugeNeuenAvwArtikel()
		{
			_AvwArtikel = new ObservableCollection<AvwArtikel>();
		}

		private void _FuegeArtikeldatenInAvwArtikelEin(ServerParameter parameter)
		{
			// A null article list yields an empty result rather than an exception.
			if (_Artikeldaten == null)
				return;
			foreach (Artikel artikel in _Artikeldaten)
			{
				_HoleDatenUndErgaenzeAvwArtikel(parameter, artikel);
			}
		}

		private void _HoleDatenUndErgaenzeAvwArtikel(ServerParameter parameter, Artikel artikel)
		{
			// Each article costs one service call per step here: five calls with a booking process
			// set, four without. For 10 articles with no process, that is 40 calls.
			NosInfo nosInfo = _HoleNosInfo(parameter, artikel);
			AbesGG abesgG = _HoleBestaende(parameter, artikel);
			Lief lief = _HoleLieferant(parameter, artikel);
			IList<ArtikelAktion> artikelAktionen = _HoleArtikelAktionen(parameter, artikel);

			// Marketplaces are written onto the Artikel object itself, which the new row then
			// references.
			_FuelleMarktplaetzeIndexer(parameter, artikel);

			_AvwArtikel.Add(new AvwArtikel
			{
				Artikel = artikel,
				Bestaende = abesgG,
				NosInfo = nosInfo,
				Lieferant = lief,
				ArtikelAktionen = artikelAktionen
			});
		}

		private NosInfo _HoleNosInfo(ServerParameter parameter, Artikel artikel)
		{
			return _NosArtikelVerwaltungImplementation.LiefereNosStatusFuer(parameter,
				artikel.Grunddaten.agru_key_agru,
				artikel.Ausfuehrung.aaus_key_aaus,
				artikel.Grunddaten.agru_key_lief);
		}

		private AbesGG _HoleBestaende(ServerParameter parameter, Artikel artikel)
		{
			// Without a booking process the row gets null stock figures and the grid service is
			// not called.
			if (!_AktuellerVorgang.HasValue)
				return null;

			_ErzeugeVorgangsIdListe();

			return _GGImplementation.LadeAbesFuerAvw(
				parameter,
				artikel.Grunddaten.agru_key_agru,
				artikel.Ausfuehrung.aaus_key_aaus,
				artikel.Grunddaten.agru_gg);
		}

		private Lief _HoleLieferant(ServerParameter parameter, Artikel artikel)
		{
			// The supplier is looked up by the article group key alone, so all executions of one
			// group get the same lookup.
			return _ErmittlerLieferantFuerDispoKonditionen.ErmittleLieferantFuer(parameter, artikel.Grunddaten.agru_key_agru);
		}

		private IList<ArtikelAktion> _HoleArtikelAktionen(ServerParameter parameter, Artikel artikel)
		{
			return _ArtikelAktionService.HoleArtikelAktionenFuer(parameter, artikel.Grunddaten.agru_key_agru, artikel.Ausfuehrung.aaus_key_aaus);
		}

		/// <summary>
		/// Reads _AktuellerVorgang.Value, which throws when no process is set; the only caller
		/// checks HasValue first.
		/// </summary>
		private void _ErzeugeVorgangsIdListe()
		{
			Vorgaenge vorgaenge = new Vorgaenge();
			vorgaenge.WaehleVorgaengeAus(_AktuellerVorgang.Value);
			_VorgangIDs = vorgaenge.AusgewaehlteVorgaengeInArray();
		}

        /// <summary>
        /// Füllt die Marktplätze des Artikels (aktive und nicht aktive).
        /// </summary>
        private void _FuelleMarktplaetzeIndexer(ServerParameter parameter, Artikel artikel)
	    {
	        var ergebnismarktplaetze = _MarktplaetzeService.HoleAlleMaplAktivUndNichtAktiv(parameter, artikel.Grunddaten.agru_key_agru, artikel.Ausfuehrung.aaus_key_aaus);

            // On a null result the article keeps whatever Marktplaetze it already had.
            if (ergebnismarktplaetze == null) return;

	        // A new collection replaces the old one, so calling this again for the same article
	        // does not duplicate entries.
	        artikel.Marktplaetze = new ElvoNex.GlobaleDefinitionen.Marktplaetze();
	        foreach (var marktplatz in ergebnismarktplaetze.Select(mapl => new Marktplatz(mapl)))
	        {
	            artikel.Marktplaetze.Add(marktplatz);
	        }
	    }

        #endregion
    }
}
