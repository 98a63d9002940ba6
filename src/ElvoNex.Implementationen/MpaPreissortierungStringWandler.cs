/*
 * Turns a comma-separated list of numeric sort codes into an SQL ORDER BY clause. Each code is
 * looked up in a fixed table of column expressions and is kept only when its column matches one of
 * the display fields in use. The article number column agru_anr is always added if it is missing,
 * so the result is never an empty ORDER BY.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen;

namespace ElvoNex.Implementationen
{
    public class MpaPreissortierungStringWandler : IMpaPreissortierungStringWandler
    {
        /// <summary>
        /// Maps each sort code to its column expression. In every pair, the odd key sorts ascending
        /// and the following even key adds DESC. Some pairs share a column: 1/2 and 3/4 both give
        /// lief_key_lief, and 93/94 and 127/128 both give attr_vertriebsstatus.
        /// </summary>
        private readonly Dictionary<int, string> _SortierFelder = new Dictionary<int, string>()
        {
            {1, "lief_key_lief" },
            {2, "lief_key_lief DESC" },
            {3, "lief_key_lief" },
            {4, "lief_key_lief DESC" },
            {7, "aaus_herst_anr" },
            {8, "aaus_herst_anr DESC" },
            {9, "agru_warengrp" },
            {10, "agru_warengrp DESC" },
            {17, "agru_limod" },
            {18, "agru_limod DESC" },
            {19, "agru_anr" },
            {20, "agru_anr DESC" },
            {21, "aaus_farbe" },
            {22, "aaus_farbe DESC" },
            {25, "agru_trademark"},
            {26, "agru_trademark DESC" },
            {29, "sais_saison" },
            {30, "sais_saison DESC" },
            {31, "aaus_weite" },
            {32, "aaus_weite DESC" },
            {39, "agru_matchcode" },
            {40, "agru_matchcode DESC" },
            {45, "mpap_aq_prozent" },
            {46, "mpap_aq_prozent DESC" },
            {53, "mpap_umsatz" },
            {54, "mpap_umsatz DESC" },
            {87, "attr_selviro_lieferantenanr" },
            {88, "attr_selviro_lieferantenanr DESC" },
            {89, "aaus_matr" },
            {90, "aaus_matr DESC" },
            {91, "rvwp_versandkosten" },
            {92, "rvwp_versandkosten DESC" },
            {93, "attr_vertriebsstatus" },
            {94, "attr_vertriebsstatus DESC" },
            {95, "attr_werbeartikel" },
            {96, "attr_werbeartikel DESC" },
            {97, "attr_werbemittel" },
            {98, "attr_werbemittel DESC" },
            {99, "stkz_key_stkz" },
            {100, "stkz_key_stkz DESC" },
            {101, "mpap_orq_prozent" },
            {102, "mpap_orq_prozent DESC" },
            {103, "mpap_bestand" },
            {104, "mpap_bestand DESC" },
            {105, "mpap_dispo" },
            {106, "mpap_dispo DESC" },
            {107, "mpap_umsatz_positiv" },
            {108, "mpap_umsatz_positiv DESC" },
            {109, "mpap_umsatz_onlinefilialen" },
            {110, "mpap_umsatz_onlinefilialen DESC" },
            {111, "mpap_ek_netto" },
            {112, "mpap_ek_netto DESC" },
            {113, "mpap_ek_brutto" },
            {114, "mpap_ek_brutto DESC" },
            {115, "mpap_kalkulation" },
            {116, "mpap_kalkulation DESC" },
            {117, "mpap_vk_soll" },
            {118, "mpap_vk_soll DESC" },
            {119, "mpap_vk_redu" },
            {120, "mpap_vk_redu DESC" },
            {121, "mpap_vk_mond" },
            {122, "mpap_vk_mond DESC" },
            {123, "kond_key_kond" },
            {124, "kond_key_kond DESC" },
            {125, "mpap_vkkond_preis" },
            {126, "mpap_vkkond_preis DESC" },
            {127, "attr_vertriebsstatus" },
            {128, "attr_vertriebsstatus DESC" },
            {129, "mapl_bezeichnung" },
            {130, "mapl_bezeichnung DESC" }
        };

        public string WandleSortierString(IList<string> benutzteAnzeigeFelder, string sortierung)
        {
            // An empty sort string or an empty list of used display fields returns the default
            // ordering by article number, without parsing anything.
            if (string.IsNullOrEmpty(sortierung) || !benutzteAnzeigeFelder.Any())
            {
                return "ORDER BY agru_anr";
            }

            var sortierStringListe = new List<string>();

            // Every part must be a whole number, because int.Parse throws a FormatException on
            // blanks or text. Input such as "1,,2" or "1;2" therefore fails instead of being
            // skipped.
            string[] sortierungsArten = sortierung.Split(new[] {','});

            foreach (string sortierungsArt in sortierungsArten)
            {
                int enumNummer = int.Parse(sortierungsArt);
                // The match is a substring test on the column expression, so the field name
                // agru_anr accepts both code 19 and code 20. Unknown codes and codes whose column
                // is not displayed are dropped silently. A repeated code is added again.
                if (_SortierFelder.ContainsKey(enumNummer) &&
                    benutzteAnzeigeFelder.Any(x => _SortierFelder[enumNummer].Contains(x)))
                {
                    sortierStringListe.Add(_SortierFelder[enumNummer]);
                }
            }

            // Appends agru_anr as the last key unless either direction of it was chosen. Example:
            // code "54" with the displayed field mpap_umsatz gives "ORDER BY mpap_umsatz DESC,
            // agru_anr". If no code survives the filter, the result is "ORDER BY agru_anr".
            if (sortierStringListe.Contains(_SortierFelder[19]) == false && sortierStringListe.Contains(_SortierFelder[20]) == false)
            {
                sortierStringListe.Add(_SortierFelder[19]);
            }

            return string.Format("ORDER BY {0}", string.Join(", ", sortierStringListe));
        }
    }
}
