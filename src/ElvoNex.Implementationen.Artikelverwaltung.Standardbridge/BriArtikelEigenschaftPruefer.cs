/*
 * Checks that the import rows of one batch agree on each of many article properties, and marks
 * every row as failed if they do not. Pruefe projects one property across all rows at a time, and
 * _FuegeFehlerHinzu adds that property's localized message when the projection has more than one
 * distinct value. _PruefePreiseProFiliale then adds a single message if rows with the same branch
 * and size differ in net or gross purchase price. Any collected messages are joined with spaces
 * and written to every row by _TrageFehlerInPositionenEin, which also sets the import and element
 * status.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

// ReSharper disable CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
// ReSharper restore CheckNamespace
{
    public class BriArtikelEigenschaftPruefer : IBriArtikelEigenschaftPruefer
    {
        /// <summary>
        /// Works on the rows in place and returns nothing; an empty list yields no distinct values,
        /// so no message is added and no row changes. For example, two rows with matchcodes "A" and
        /// "B" add MatchcodeFehler.
        /// </summary>
        public void Pruefe(IList<Brie> importZeilen, IWinWaResourcenManager resourcenManager)
        {
            var listeFehler = new List<string>();
            // The object cast boxes each value so the list fits IEnumerable<object>; Distinct then
            // compares the boxed values with Equals, so equal numbers count as one value.
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => (object)x.brie_hersteller_nr).ToList(), resourcenManager["HerstellernummernFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_hersteller_bez).ToList(), resourcenManager["HerstellerbezeichnungenFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_hersteller_gln).ToList(), resourcenManager["HerstellerGlnFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_anr).ToList(), resourcenManager["ArtikelnummernFehler"]);
	        _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_hersteller_anr).ToList(), resourcenManager["HerstellerartikelnummernFehler"]);
			_FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_vedes_anr).ToList(), resourcenManager["VedesartikelnummernFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_modell).ToList(), resourcenManager["ModelleFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_gg).ToList(), resourcenManager["GroessengaengeFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_warengrp).ToList(), resourcenManager["WarengruppenFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => (object)x.brie_matchcode).ToList(), resourcenManager["MatchcodeFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_weit_weite).ToList(), resourcenManager["WeitenFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_erle_erlebnis).ToList(), resourcenManager["ErlebnisseFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_absa_absa).ToList(), resourcenManager["AbsaetzeFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_form_form).ToList(), resourcenManager["FormenFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_sohl_sohle).ToList(), resourcenManager["SohlenFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_futt_futter).ToList(), resourcenManager["FutterFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_matr_matr).ToList(), resourcenManager["MaterialienFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_farb_farbe).ToList(), resourcenManager["FarbenFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => (object)x.brie_sais_sais).ToList(), resourcenManager["SaisonsFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_trmk_trademark).ToList(), resourcenManager["HandelmarkenFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_stkz_stkz).ToList(), resourcenManager["SortimentskennzeichenFehler"]);
            _FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => x.brie_kond_kond).ToList(), resourcenManager["KonditionengruppenFehler"]);
			_FuegeFehlerHinzu(listeFehler, importZeilen.Select(x => (object)x.brie_key_agru).ToList(), resourcenManager["DerArtikelKeyIstNichtEindeutig"]);
            // This check runs after all property checks, so its message comes last in the joined
            // text.
            _PruefePreiseProFiliale(listeFehler, importZeilen, resourcenManager["EsDuerfenKeineUnterschiedlichenEkPreiseFuerDieGleicheFilialeVorhandenSein"]);
            // Rows stay untouched unless at least one check failed.
            if (listeFehler.Any())
            {
                _TrageFehlerInPositionenEin(importZeilen, string.Join(" ", listeFehler));
            }
        }

        private void _PruefePreiseProFiliale(ICollection<string> listeFehler, IEnumerable<Brie> importZeilen, string fehlermeldung)
        {
            // KeyValuePair is a struct, so grouping compares both branch and size; rows with a
            // null branch and the same size share a group.
            var zeilenGruppiertNachFilialeUndGroesse = importZeilen.GroupBy(x => new KeyValuePair<decimal?, string>(x.brie_filiale, x.Artikelgroesse)).ToList();
            foreach (var element in zeilenGruppiertNachFilialeUndGroesse)
            {
                // Example: two rows for branch 1 and size "42" with net prices 10 and 12 give two
                // distinct values, so the message is added.
                if ((element.Select(x => x.brie_ek_netto).Distinct().Count() > 1) || (element.Select(x => x.brie_ek_brutto).Distinct().Count() > 1))
                {
                    listeFehler.Add(fehlermeldung);
                    // Stops at the first conflicting group, so the message is added at most once
                    // however many groups conflict.
                    break;
                }
            }
        }

        private void _FuegeFehlerHinzu(ICollection<string> fehlerListe, IEnumerable<object> eigenschaften, string fehlermeldung)
        {
            // Null counts as a value of its own: null and "X" are two distinct values and add the
            // message, while all nulls count as one and add nothing.
            if (eigenschaften.Distinct().Count() > 1)
            {
                fehlerListe.Add(fehlermeldung);
            }
        }

        private void _TrageFehlerInPositionenEin(IEnumerable<Brie> importZeilen, string fehlermeldung)
        {
            // The same joined message goes to every row, so each row carries all failed checks,
            // not only its own.
            importZeilen.ToList().ForEach(x =>
            {
                x.ErgaenzeFehlermeldung(fehlermeldung);
                // Stores the enum as its byte value in the row's status field.
                x.brie_importstatus = (byte)ImportStatus.Fehler;
                x.Status = ElementStatus.Geaendert;
            });
        }
    }
}
