/*
 * Computes for every size of each goods receipt a net purchase price that includes incentive
 * premiums, writing it into EkNettoWeMitAnreizpraemie of the passed objects. The field is first
 * set to EkNettoWe. Only if server option 1317 equals 2 are conditions loaded for the sizes'
 * KeyAkez values. Active ones are then narrowed per receipt and per size, and the premium part of
 * the discount chain is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen.Artikelverwaltung.Rechnungskontrolle
{
	public class InvAnreizpraemienErmittler : IInvAnreizpraemienErmittler
	{
		protected IOptiService _OptiService;
		protected IAkekService _AkekService;

		public InvAnreizpraemienErmittler() : this(new OptiImplementation(), new ElvoNex.Implementationen.Buchungen.AkekImplementation()) { }

		public InvAnreizpraemienErmittler(IOptiService optiService, IAkekService akekService) {
			_OptiService = optiService;
			_AkekService = akekService;
		}

		/// <summary>
		/// Changes the sizes inside the given list and returns that same list on every path.
		/// </summary>
		public IList<InvWareneingang> BerechneEkNettoMitAnreizpraemienFuerWe(ServerParameter serverParameter, IList<InvWareneingang> wareneingaenge) {
			// Runs before any early return, so the field holds the plain net price even when the
			// model is off or no premium matches.
			_UeberschreibeEkNettoWeMitAnreizpraemie(wareneingaenge);

			if (!_ErweitertesRabattModellIstAktiv(serverParameter)) {
				return wareneingaenge;
			}

			IList<Akek> anreizpraemien = _ErmittleAnreizpraemien(serverParameter, wareneingaenge);

			if (!anreizpraemien.HatElemente()) {
				return wareneingaenge;
			}

			return _BerechneEkNettoMitAnreizpraemien(anreizpraemien, wareneingaenge);
		}

		private void _UeberschreibeEkNettoWeMitAnreizpraemie(IEnumerable<InvWareneingang> wareneingaenge) {
			foreach (var we in wareneingaenge) {
				//Anreizpraemien sind nur auf Groessen berechenbar
				foreach (InvGroesse groesse in we.Groessen) {
					groesse.EkNettoWeMitAnreizpraemie = groesse.EkNettoWe;
				}
			}
		}

		private IList<InvWareneingang> _BerechneEkNettoMitAnreizpraemien(IList<Akek> anreizpraemien, IList<InvWareneingang> wareneingaenge) {
			foreach (InvWareneingang we in wareneingaenge) {
				//Anreizpraemien sind nur auf Groessen berechenbar
				IList<Akek> anreizpraemienFuerWe = _ErmittleAnreizpraemienFuerWe(anreizpraemien, we);
				_BerechneEkNettoMitAnreizpraemienFuerWeGroesse(anreizpraemienFuerWe, we);
			}
			return wareneingaenge;
		}

		private void _BerechneEkNettoMitAnreizpraemienFuerWeGroesse(IList<Akek> anreizpraemien, InvWareneingang we) {
			foreach (InvGroesse groesse in we.Groessen) {
				IList<Akek> anreizpraemienFuerWeGroesse = _ErmittleAnreizpraemienFuerWeGroesse(anreizpraemien, groesse.KeyAkez);

				// Sizes without a matching condition keep the copied EkNettoWe.
				if (anreizpraemienFuerWeGroesse.HatElemente()) {
					groesse.EkNettoWeMitAnreizpraemie = _ErmittleRabattwerte(anreizpraemienFuerWeGroesse, groesse.EkBruttoWe, groesse.EkNettoWe);
				}
			}
		}

		/// <summary>
		/// Walks the discounts in list order. Additive ones take their percent of the original
		/// gross, and the others take it of the gross already lowered by every earlier discount.
		/// Only amounts with akek_key_raba 11 are added to the net price. Example: gross 100, then
		/// 10% non-additive gives 10 (reduced 90), then 5% non-additive with key 11 gives 4.5, so
		/// the result is net + 4.5. If the second were additive, it would give 5.
		/// </summary>
		private decimal _ErmittleRabattwerte(IEnumerable<Akek> rabatte, decimal ekBruttoWareneingang, decimal ekNettoWareneingang) {
			decimal ekBruttoAdditiv = ekBruttoWareneingang;
			decimal ekBruttoSubtraktiv = ekBruttoWareneingang;

			decimal anreizpraemienWert = new decimal(0.0);

			foreach (Akek rabatt in rabatte) {
				decimal rabattWert;
				if (rabatt.akek_additiv) {
					rabattWert = ekBruttoAdditiv * rabatt.akek_rabatt / 100;
				}
				else {
					rabattWert = ekBruttoSubtraktiv * rabatt.akek_rabatt / 100;
				}

				ekBruttoSubtraktiv -= rabattWert;

				if (rabatt.akek_key_raba == 11) {
					anreizpraemienWert += rabattWert;
				}
			}

			return ekNettoWareneingang + anreizpraemienWert;
		}

		private IList<Akek> _ErmittleAnreizpraemienFuerWe(IEnumerable<Akek> anreizpraemien, InvWareneingang wareneingang) {
			// A condition applies when it is not deleted, belongs to the same supplier, and its
			// date range covers the receipt date. A null branch, end date, season, beig or
			// warengrp on the condition matches anything. An empty WkopBeig or AgruWarengrp on the
			// receipt also matches any condition value.
			return anreizpraemien.Where(x => x.akek_deldat == null 
				&& x.akek_key_lief == wareneingang.KeyLief
				&& (x.akek_key_fili == wareneingang.KeyFili || x.akek_key_fili == null)
				&& x.akek_datum_von <= wareneingang.Wareneingangsdatum
				&& (x.akek_datum_bis >= wareneingang.Wareneingangsdatum || x.akek_datum_bis == null)
				&& (x.akek_beig == wareneingang.WkopBeig || x.akek_beig == null || string.IsNullOrEmpty(wareneingang.WkopBeig))
				&& (x.akek_warengrp == wareneingang.AgruWarengrp || x.akek_warengrp == null || string.IsNullOrEmpty(wareneingang.AgruWarengrp))
				&& (x.akek_key_sais == wareneingang.AgruKeySaison || x.akek_key_sais == null)
				).ToList();
		}

		private IList<Akek> _ErmittleAnreizpraemienFuerWeGroesse(IEnumerable<Akek> anreizpraemien, int keyAkez) {
			// Conditions with a null KeyAkez never match.
			return anreizpraemien.Where(x => x.KeyAkez != null && x.KeyAkez.Contains(keyAkez)).ToList();
		}

        private IList<Akek> _ErmittleAnreizpraemien(ServerParameter serverParameter, IEnumerable<InvWareneingang> wareneingaenge) {
			IEnumerable<Akek> anreizpraemien = _HoleKonditionen(serverParameter, wareneingaenge);

			return anreizpraemien.Where(x => x.akek_aktiv).ToList();
		}

        private IEnumerable<Akek> _HoleKonditionen(ServerParameter serverParameter, IEnumerable<InvWareneingang> wareneingaenge) {
			IList<int> keyAkez = _ErmittleZuordnungen(wareneingaenge);
			return _AkekService.HoleFuerZuordnungen(serverParameter, keyAkez);
		}

		private IList<int> _ErmittleZuordnungen(IEnumerable<InvWareneingang> wareneingaenge) {
			List<int> keyAkezListe = new List<int>();
			foreach (InvWareneingang wareneingang in wareneingaenge) {
				keyAkezListe.AddRange(_ErmittleZuordnungenAusGroessenliste(wareneingang.Groessen));
			}

			// Keys are deduplicated across all receipts and sorted before the service call; sizes
			// with KeyAkez 0 or below are skipped by the helper below.
			return keyAkezListe.Distinct().OrderBy(x => x).ToList();
		}

		private static IEnumerable<int> _ErmittleZuordnungenAusGroessenliste(IEnumerable<InvGroesse> groessen) {
			return groessen.Where(x => x.KeyAkez > 0).Select(y => y.KeyAkez).Distinct();
		}

		private bool _ErweitertesRabattModellIstAktiv(ServerParameter serverParameter) {
			// Option 1317 falls back to 1 when unset, so the calculation runs only when it is
			// explicitly 2.
			int iserv = _OptiService.HoleIntWertMitDefault(serverParameter, 1317, 1);
			return iserv == 2;
		}
	}
}
