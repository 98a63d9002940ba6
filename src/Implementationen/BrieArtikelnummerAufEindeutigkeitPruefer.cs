/*
 * Checks whether one article's import rows reuse a Brie article number or a Selviro article number
 * already held in the full row list. When they do, every row of the article is marked as faulty
 * with a message.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace Implementationen
{
	public class BrieArtikelnummerAufEindeutigkeitPruefer : IBrieArtikelnummerAufEindeutigkeitPruefer
	{
		/// <summary>
		/// Must be set through InitialisiereResourcenManager before Pruefe finds a duplicate,
		/// because the message texts are read from it.
		/// </summary>
		private IWinWaResourcenManager _ResourcenManager;

		public void InitialisiereResourcenManager(IWinWaResourcenManager resourcenManager)
		{
			_ResourcenManager = resourcenManager;
		}

		public bool Pruefe(IList<Brie> artikel, IList<Brie> brieListe)
		{
			return _Pruefe(artikel, brieListe);
		}

		private bool _Pruefe(IList<Brie> artikel, IList<Brie> brieListe)
		{
			// Both checks always run, so both messages can be entered. With a duplicate Brie
			// number but a unique Selviro number, the result is false with one message. With both
			// numbers duplicated, the result is false and each row gets two messages.
			bool rcAnr = _PruefeBrieAnrAufEindeutigkeitUndTrageFehlermeldungEin(artikel, brieListe);
			bool rcSelviroAnr = _PruefeSelviroAnrAufEindeutigkeitUndTrageFehlermeldungEin(artikel, brieListe);

			if (rcAnr)
				return rcSelviroAnr;

			return false;
		}

		private bool _PruefeBrieAnrAufEindeutigkeitUndTrageFehlermeldungEin(IEnumerable<Brie> gruppe, IEnumerable<Brie> brieListe)
		{
			// Only the first row's number is examined, and an empty group throws here.
			Brie ersteBrie = gruppe.First();
			// A blank number is not checked and counts as unique.
			if (string.IsNullOrWhiteSpace(ersteBrie.brie_anr))
				return true;

			// Only rows with a negative brie_key_agru count as duplicates; a matching row with a
			// zero or positive key is ignored.
			var dublette = brieListe.FirstOrDefault(x => x.brie_key_agru < 0 && x.brie_anr == ersteBrie.brie_anr);
			if (dublette == null)
				return true;

			_FehlermeldungEintragen(gruppe, string.Format(_ResourcenManager["EsIstBereitsEinArtikelMitDieserBrieArtikelnummerXVorhanden"], ersteBrie.brie_anr));

			return false;
		}

		private bool _PruefeSelviroAnrAufEindeutigkeitUndTrageFehlermeldungEin(IList<Brie> gruppe, IEnumerable<Brie> brieListe)
		{
			Brie ersteBrie = gruppe.First();
			if (string.IsNullOrWhiteSpace(ersteBrie.brie_selviro_anr))
				return true;

			var dublette = brieListe.FirstOrDefault(x => x.brie_key_agru < 0 && x.brie_selviro_anr == ersteBrie.brie_selviro_anr);
			if (dublette == null)
				return true;

			_FehlermeldungEintragen(gruppe, string.Format(_ResourcenManager["EsIstBereitsEinArtikelMitDieserSelviroArtikelnummerXVorhanden"], ersteBrie.brie_selviro_anr));

			return false;
		}

		private void _FehlermeldungEintragen(IEnumerable<Brie> brieGruppe, string fehlermeldung)
		{
			foreach (Brie brie in brieGruppe)
			{
				// Every row of the group gets the error status, the appended message and the
				// Veraendert status.
				brie.brie_importstatus = (byte)ImportStatus.KeyFehler;
				brie.ErgaenzeFehlermeldung(fehlermeldung);
				brie.Status = ElementStatus.Veraendert;
			}
		}
	}
}
