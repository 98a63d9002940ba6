/*
 * Recalculates the net purchase price of booking positions after supplier conditions change, then
 * posts the bookings through the dispo service. Both public entry points go through the same steps
 * for each given assignment key. They save the matching conditions under a new assignment, build
 * discount parameters from them, set each matching position to the new key with a freshly computed
 * EkNetto, and finally call Buche. The order-processing path also splits the work by BestNr and
 * KeyAgru and records a discount value per KeyAgru; AktualisiereArtikelpreis later reads those
 * records. State shared between steps lives in fields, so an instance serves one run at a time.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Interfaces.Buchungen;

namespace Implementationen
{
	public class BuchungskonditionenAktualisierer : IBuchungskonditionenAktualisierer
	{
		#region Felder

		private readonly IBuchungDispoEkKonditionenService _BuchungDispoEkKonditionenService;
		private readonly IKonditionenSpeicherer _KonditionenSpeicherer;
		private readonly IDispoPlusEkNettoBerechner _DispoPlusEkNettoBerechner;
		private readonly IAnbArtikelpreisAktualisierer _AnbArtikelpreisAktualisierer;
		private readonly IObjektKopierer _ObjektKopierer;
		/// <summary>
		/// Key of the assignment created most recently; it is written by int.TryParse and then used
		/// as the new KeyAkez of the recalculated positions.
		/// </summary>
		private int _KeyAkez;
		/// <summary>
		/// Set by each public entry point and read in _ErmittleZusatzrabatteAus as AufrufeVonAnb.
		/// </summary>
		private bool _IstVonAuftragsbearbeitung;
		private readonly IAkezService _AkezImplementation;

		/// <summary>
		/// Discount values per KeyAgru; the dictionary is created only in
		/// AktualisiereBuchungenVonAuftragsbearbeitung.
		/// </summary>
		private Dictionary<int, List<decimal>> _ListeDerRabattwertenJeArtikel;
		/// <summary>
		/// KeyAgru lists grouped by discount value, built from _ListeDerRabattwertenJeArtikel.
		/// </summary>
		private Dictionary<decimal, List<int>> _ListeDerArtikelJeRabattwert;

		#endregion Felder

		#region Konstruktoren

		public BuchungskonditionenAktualisierer() :
			this(
				new BuchungDispoEkKonditionenImplementation(), 
				new KonditionenSpeicherer(), 
				new AkezImplementation(), 
				new AnbArtikelpreisAktualisierer(),
				new ObjektKopierer()
				)
		{ }

		public BuchungskonditionenAktualisierer(IBuchungDispoEkKonditionenService buchungDispoEkKonditionenService, IKonditionenSpeicherer konditionenSpeicherer,  IAkezService akezImplementation, IAnbArtikelpreisAktualisierer anbArtikelpreisAktualisierer, IObjektKopierer objektKopierer)
		{
			_BuchungDispoEkKonditionenService = buchungDispoEkKonditionenService;
			_KonditionenSpeicherer = konditionenSpeicherer;
			_AkezImplementation = akezImplementation;
			// This calculator is created here and is not passed in like the other services.
			_DispoPlusEkNettoBerechner = new DispoPlusEkNettoBerechner();
			_AnbArtikelpreisAktualisierer = anbArtikelpreisAktualisierer;
			_ObjektKopierer = objektKopierer;
		}

        #endregion Konstruktoren

        #region Eigenschaften

        /// <summary>
        /// Keys of the assignments created during the last run, in the order they were created;
        /// null until an entry point has run.
        /// </summary>
        public IList<int> NeueZuordnungen { get; private set; }

        #endregion Eigenschaften

        #region Methoden

        /// <summary>
        /// Resets the result list and both discount dictionaries, so AktualisiereArtikelpreis must
        /// come after this call. Each distinct BestNr is handled in turn, and processing stops at
        /// the first order that reports an error.
        /// </summary>
        public FehlerObjekt AktualisiereBuchungenVonAuftragsbearbeitung(ServerParameter parameter, int keyLief, IList<Akek> konditionen, IEnumerable<int> zuordnungen, IList<BuchungDispoEkKonditionen> buchungen)
		{
			_IstVonAuftragsbearbeitung = true;
			NeueZuordnungen = new List<int>();
			_ListeDerArtikelJeRabattwert = new Dictionary<decimal, List<int>>();
			_ListeDerRabattwertenJeArtikel = new Dictionary<int, List<decimal>>();
			var fehlerObjekt = new FehlerObjekt();
			var bestNrn = buchungen.Select(b => new { b.BestNr }).Distinct().ToList();
			foreach (var bNr in bestNrn)
			{
				fehlerObjekt.AddRange(_AktualisiereBuchungenFuerEineBestellung(parameter, keyLief, bNr.BestNr, konditionen, zuordnungen, buchungen));
				if (fehlerObjekt.HatFehler())
				{
					return fehlerObjekt;
				}
			}
			return fehlerObjekt;
		}

		private FehlerObjekt _AktualisiereBuchungenFuerEineBestellung(ServerParameter parameter, int keyLief, int bestNr, IList<Akek> konditionen, IEnumerable<int> zuordnungen, IList<BuchungDispoEkKonditionen> buchungen)
		{
			var fehlerObjekt = new FehlerObjekt();
			var konditionenKopie = _ErstelleKopieDerKonditionen(konditionen);
			var auftragsrabatt = konditionenKopie.FirstOrDefault(k => k.Status == ElementStatus.Normal && k.akek_key_raba == 2);
			var rabaGruppen = buchungen
					.Where(b => b.BestNr == bestNr)
					.Select(b => new { b.BestNr, b.KeyAgru }).Distinct().ToList();
			// One pass per distinct KeyAgru within this order, for example bookings with groups 7,
			// 7 and 9 give two passes.
			foreach (var rabaGruppe in rabaGruppen)
			{
				// The copy is rebuilt from the caller's konditionen on every pass. The group
				// assignment below and the later stamping of agru and bestnr act on this copy.
				konditionenKopie = _ErstelleKopieDerKonditionen(konditionen);
				auftragsrabatt = konditionenKopie.FirstOrDefault(k => k.Status == ElementStatus.Normal && k.akek_key_raba == 2);
				// Only the first normal condition of kind 2 is tied to the current group.
				if (auftragsrabatt != null)
				{
					auftragsrabatt.akek_key_agru = rabaGruppe.KeyAgru;
					auftragsrabatt.Status = ElementStatus.Normal;
				}
				var buchungenDerKons = buchungen.Where(b => b.BestNr == bestNr && b.KeyAgru == rabaGruppe.KeyAgru).ToList();
				fehlerObjekt.AddRange(_AktualisiereBuchungenAusAuftragsbearbeitung(parameter, keyLief, konditionenKopie, zuordnungen, buchungenDerKons));
				if (fehlerObjekt.HatFehler())
				{
					return fehlerObjekt;
				}
			}
			return fehlerObjekt;
		}

		private IList<Akek> _ErstelleKopieDerKonditionen(IList<Akek> konditionen)
		{
			return _ObjektKopierer.KopiereObjekt(konditionen);
		}

		/// <summary>
		/// For each assignment key that has matching positions, stamps the missing agru and bestnr
		/// onto its conditions, saves them as a new assignment and recalculates those positions.
		/// Keys without matching bookings are skipped.
		/// </summary>
		private FehlerObjekt _AktualisiereBuchungenAusAuftragsbearbeitung(ServerParameter parameter, int keyLief, IList<Akek> konditionen, IEnumerable<int> zuordnungen, IList<BuchungDispoEkKonditionen> buchungen)
		{
			var fehlerObjekt = new FehlerObjekt();
			foreach (var zuordnung in zuordnungen)
			{
				var zuordnung1 = zuordnung;
				// Conditions with a null KeyAkez are ignored here.
				var relevanteKonditionen = konditionen.Where(z => z.KeyAkez != null && z.KeyAkez.Contains(zuordnung1)).ToList();
				var relevanteBuchungen = buchungen.Where(buchung => buchung.Positionen.Any(b => b.KeyAkez == zuordnung1)).ToList();
				if (relevanteBuchungen.Any())
				{
					//Buchungen und Konditionen werden aktualisiert und in eine neue Zuordnung gespeichert.
					//Pro Zuordnung muss es neue Konditionen geben.
					var bestnr = relevanteBuchungen[0].BestNr;
					// BestNr and KeyAgru are read from the first booking; the caller has already
					// limited the list to a single order and group.
					var agru = relevanteBuchungen[0].KeyAgru;
					// Kind-2 conditions without a group (null or 0) receive the group of this
					// pass, and kind-1 conditions without an order receive the order number.
					var konditionenAgru = relevanteKonditionen.Where(z => z.akek_key_raba == 2 && ((z.akek_key_agru == null) || (z.akek_key_agru == 0)));
					foreach (var akek in konditionenAgru)
					{
						akek.akek_key_agru = agru;
					}
					var konditionenBestnr = relevanteKonditionen.Where(z => z.akek_key_raba == 1 && ((z.akek_bestnr == null) || (z.akek_bestnr == 0)));
					foreach (var akek in konditionenBestnr)
					{
						akek.akek_bestnr = bestnr;
					}
					// This sets _KeyAkez, which the recalculation below relies on, so the save
					// must succeed first.
					fehlerObjekt.AddRange(_ErstelleNeueZuordnungFuerAuftragsbearbeitung(parameter, keyLief, bestnr, agru, relevanteKonditionen));
					if (fehlerObjekt.HatFehler())
					{
						return fehlerObjekt;
					}
					var rabattParameter = _ErstelleErweiterteRabattParameter(keyLief, relevanteKonditionen);
					foreach (var buchung in relevanteBuchungen)
					{
						var aktuelleZuordnung = zuordnung1;
						var positionen = buchung.Positionen.Where(b => b.KeyAkez == aktuelleZuordnung);
						// Positions are moved to the new key, so a later assignment key in the
						// loop no longer matches them under the old one.
						_BerechneEkNettoDerPositionen(positionen, rabattParameter, _KeyAkez);
					}
					// Records the discount for a base of 0; a KeyAgru met in two assignments ends
					// up with two values.
					_ErstelleListeDerRabattenJeArtikel(agru, rabattParameter);
				}
			}
			// All bookings passed in are posted, including those without recalculated positions.
			fehlerObjekt.AddRange(_AktualisiereDispos(buchungen));
			return fehlerObjekt;
		}

		/// <summary>
		/// Active conditions of kind 1 and 2 are left out of the list and enter only through the
		/// additional discounts; inactive conditions are dropped entirely.
		/// </summary>
		private ErweiterteRabattParameter _ErstelleErweiterteRabattParameter(int keyLief, List<Akek> konditionen)
		{
			var zusatzrabatte = _ErmittleZusatzrabatteAus(konditionen);
			var konditionenMitAktivenRabatten = konditionen
				.Where(k => k.akek_key_raba != 1 && k.akek_key_raba != 2 && k.akek_aktiv)
				.ToList();
			return _ErstelleRabattParameterAus(keyLief, konditionenMitAktivenRabatten, zusatzrabatte);
		}

		private void _ErstelleListeDerRabattenJeArtikel(int keyAgru, ErweiterteRabattParameter rabattParameter)
		{
			// Because the base is 0, the result depends only on the parameters.
			var rabattwert = _DispoPlusEkNettoBerechner.BerechneRabatt(0, rabattParameter);
			if (!_ListeDerRabattwertenJeArtikel.ContainsKey(keyAgru))
			{
				_ListeDerRabattwertenJeArtikel.Add(keyAgru, new List<decimal> { rabattwert });
			}
			else
			{
				_ListeDerRabattwertenJeArtikel[keyAgru].Add(rabattwert);
			}
		}

		/// <summary>
		/// The full condition list, inactive entries included, is handed to the saver. The returned
		/// key string must parse as an int, otherwise the run fails with a conversion error.
		/// </summary>
		private FehlerObjekt _ErstelleNeueZuordnungFuerAuftragsbearbeitung(ServerParameter parameter, int keyLief, int bestellNr, int keyAgru, List<Akek> konditionen)
		{
			var zusatzrabatte = _ErmittleZusatzrabatteAus(konditionen);
			var rabattParameter = _ErstelleRabattParameterAus(keyLief, konditionen, zusatzrabatte);
			var fehlerInfo = _KonditionenSpeicherer.SpeichereNeueKonditionenUndErstelleNeueZuordnung(parameter, rabattParameter);
			if (fehlerInfo.HatFehler())
			{
				return fehlerInfo;
			}
			if (!int.TryParse(fehlerInfo.EingefuegterSchluessel, out _KeyAkez))
			{
				return new FehlerObjekt("Fehler beim Wandeln der Zuordnung: " + fehlerInfo.EingefuegterSchluessel);
			}
			NeueZuordnungen.Add(_KeyAkez);
			return fehlerInfo;
		}

		/// <summary>
		/// Resets only the flag and NeueZuordnungen; the discount dictionaries stay untouched.
		/// </summary>
		public FehlerObjekt AktualisiereBuchungenVonArtikelverwaltung(ServerParameter parameter, int keyLief, IList<Akek> konditionen, IEnumerable<int> zuordnungen, IList<BuchungDispoEkKonditionen> buchungen)
		{
			_IstVonAuftragsbearbeitung = false;
			NeueZuordnungen = new List<int>();
			return _AktualisiereBuchungen(parameter, keyLief, konditionen, zuordnungen, buchungen);
		}

		public FehlerObjekt AktualisiereArtikelpreis(ServerParameter parameter)
		{
			_ErstelleListeDerArtikelJeRabatt();
			return _AktualisiereArtikelpreis(parameter);
		}

		/// <summary>
		/// Inverts the per-group values, keeping only groups with exactly one value. For example
		/// {7:[5], 8:[5], 9:[3,4]} gives {5:[7,8]}, and group 9 is left out.
		/// </summary>
		private void _ErstelleListeDerArtikelJeRabatt()
		{
			foreach (var gruppe in _ListeDerRabattwertenJeArtikel)
			{
				// Each list is created with one element, so this test passes only for a count of
				// one.
				if (gruppe.Value.Count <= 1)
				{
					var rabattwert = gruppe.Value.First();
					if (!_ListeDerArtikelJeRabattwert.ContainsKey(rabattwert))
					{
						_ListeDerArtikelJeRabattwert.Add(rabattwert, new List<int>{gruppe.Key});
					}
					else
					{
						_ListeDerArtikelJeRabattwert[rabattwert].Add(gruppe.Key);
					}
				}
			}
		}

		/// <summary>
		/// One price update is made per discount value with its groups, stopping at the first
		/// error. An empty dictionary returns an empty FehlerObjekt.
		/// </summary>
		private FehlerObjekt _AktualisiereArtikelpreis(ServerParameter parameter)
		{
			var fehlerInfo = new FehlerObjekt();
			foreach (var gruppe in _ListeDerArtikelJeRabattwert)
			{
				fehlerInfo = _AnbArtikelpreisAktualisierer.AktualisiereFuer(parameter, gruppe.Key, gruppe.Value);
				if (fehlerInfo.HatFehler())
				{
					break;
				}
			}
			return fehlerInfo;
		}

		/// <summary>
		/// Unlike the order-processing path, a new assignment is created for every key, even when
		/// no booking matches it.
		/// </summary>
		private FehlerObjekt _AktualisiereBuchungen(ServerParameter parameter, int keyLief, IList<Akek> konditionen, IEnumerable<int> zuordnungen, IList<BuchungDispoEkKonditionen> buchungen)
		{
			var fehlerObjekt = new FehlerObjekt();
			foreach (var zuordnung in zuordnungen)
			{
				var zuordnung1 = zuordnung;
				// Every condition needs a non-null KeyAkez here.
				var relevanteKonditionen = konditionen.Where(z => z.KeyAkez.Contains(zuordnung1)).ToList();
				var relevanteBuchungen = buchungen.Where(buchung => buchung.Positionen.Any(b => b.KeyAkez == zuordnung1)).ToList();
				fehlerObjekt.AddRange(_ErstelleNeueZuordnung(parameter, relevanteKonditionen));
				if (fehlerObjekt.HatFehler())
				{
					return fehlerObjekt;
				}
				var rabattParameter = _ErstelleErweiterteRabattParameter(keyLief, relevanteKonditionen);
				foreach (var buchung in relevanteBuchungen)
				{
					var aktuelleZuordnung = zuordnung1;
					var positionen = buchung.Positionen.Where(b => b.KeyAkez == aktuelleZuordnung);
					_BerechneEkNettoDerPositionen(positionen, rabattParameter, _KeyAkez);
				}
			}
			fehlerObjekt.AddRange(_AktualisiereDispos(buchungen));
			return fehlerObjekt;
		}

		private FehlerObjekt _ErstelleNeueZuordnung(ServerParameter parameter, List<Akek> konditionen)
		{
			var fehlerInfo = _AkezImplementation.ErstelleZuordnungenFuerKonditionen(parameter, konditionen);
			if (fehlerInfo.HatFehler())
			{
				return fehlerInfo;
			}
			// On a parse failure, TryParse leaves _KeyAkez at 0.
			if (!int.TryParse(fehlerInfo.EingefuegterSchluessel, out _KeyAkez))
			{
				return new FehlerObjekt("Fehler beim Wandeln der Zuordnung: " + fehlerInfo.EingefuegterSchluessel);
			}
			NeueZuordnungen.Add(_KeyAkez);
			return fehlerInfo;
		}

		private void _BerechneEkNettoDerPositionen(IEnumerable<BuchungDispoEkKonditionenPosition> positionen, ErweiterteRabattParameter rabattParameter, int keyAkez)
		{
			foreach (var position in positionen)
			{
				// The key is set before EkNetto is computed.
				position.KeyAkez = keyAkez;
				position.EkNetto = _DispoPlusEkNettoBerechner.BerechneEkNetto(position.KeyFili, position.EkBrutto, position.EkKosten, rabattParameter);
			}
		}

		private ErweiterteRabattParameter _ErstelleRabattParameterAus(int keyLief, IList<Akek> konditionen, ErweiterteZusatzrabatte zusatzRabatte)
		{
			// The cast requires the caller to pass a List; the shown callers all pass results of
			// ToList.
			var rabattParameter = new ErweiterteRabattParameter
			{
				KeyLief = keyLief,
				AkekListe = (List<Akek>)konditionen,
				Zusatzrabatte = zusatzRabatte
			};
			return rabattParameter;
		}

		private ErweiterteZusatzrabatte _ErmittleZusatzrabatteAus(IList<Akek> konditionen)
		{
			// The first active condition of kind 1 and of kind 2 each feed one additional
			// discount. When one is missing, its discount is 0, it is applied at the start and
			// summed as Aufschlag.
			var auftragsrabatt = konditionen.FirstOrDefault(k => k.akek_aktiv && k.akek_key_raba == 1);
			var artikelrabatt = konditionen.FirstOrDefault(k => k.akek_aktiv && k.akek_key_raba == 2);
			// For a condition that is found, akek_additiv and akek_anfang must hold values for the
			// casts. Additive means Aufschlag, otherwise Kettensatz.
			var rabattParameter = new ErweiterteZusatzrabatte
			{
				AufrufeVonAnb = _IstVonAuftragsbearbeitung,
				Auftragsrabatt = auftragsrabatt == null ? 0 : auftragsrabatt.akek_rabatt,
				SummierungsArtAuftrag = auftragsrabatt == null || (bool) auftragsrabatt.akek_additiv
				                        	? RabattSummierungsArt.Aufschlag
				                        	: RabattSummierungsArt.Kettensatz,
				AuftragsrabattAmAnfang = auftragsrabatt == null || (bool) auftragsrabatt.akek_anfang,
				Artikelrabatt = artikelrabatt == null ? 0 : artikelrabatt.akek_rabatt,
				SummierungsArtArtikel = artikelrabatt == null || (bool) artikelrabatt.akek_additiv
				                        	? RabattSummierungsArt.Aufschlag
				                        	: RabattSummierungsArt.Kettensatz,
				ArtikelrabattAmAnfang = artikelrabatt == null || (bool) artikelrabatt.akek_anfang
			};
			return rabattParameter;
		}

		/// <summary>
		/// Posts every booking given, including positions whose values were changed in place.
		/// </summary>
		private FehlerObjekt _AktualisiereDispos(IList<BuchungDispoEkKonditionen> buchungen)
		{
			return _BuchungDispoEkKonditionenService.Buche(buchungen);
		}

		#endregion Methoden
	}
}
