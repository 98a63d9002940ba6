/*
 * Turns a comma-separated list of numeric sort codes into an SQL ORDER BY clause with a leading
 * space. Each code that matches a known case adds one column name followed by a comma. Codes that
 * match no case, or that do not parse as numbers, add nothing. The trailing comma is handed to
 * EntferneAmEnde at the end.
 */
using GlobaleDefinitionen.Artikelverwaltung.Backend;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    public class PmaSortierungStringErzeuger : IPmaSortierungStringErzeuger
    {
        public string Erzeuge(string sortierung)
        {
            // With no input, no clause is produced, so the caller can append the result
            // unconditionally.
            if (string.IsNullOrEmpty(sortierung))
            {
                return string.Empty;
            }

            string sortStr = " ORDER BY";
            string[] values = sortierung.Split(new[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var val in values)
            {
                // If parsing fails, value stays 0, and 0 falls into the default branch, so the
                // entry is skipped.
                int.TryParse(val, out var value);
                switch (value)
                {
                    case 9:
                        sortStr += " wgru_warengrp";
                        break;

                    case 17:
                        sortStr += " agru_libez";
                        break;

                    // These codes are recognised but deliberately contribute no column.
                    case 18:
                        
                    case 20:

                    case 22:
                        
                    case 24:

                    case 26:
                        
                    case 28:
                        
                    case 30:
                        
                        break;

                    case 19:
                        sortStr += " agru_anr";
                        break;

                    case 21:
                        sortStr += " farb_farbe";
                        break;

                    case 23:
                        sortStr += " pmap_key_pmap";
                        break;

                    case 25:
                        sortStr += " trmk_Trademark";
                        break;

                    case 27:
                        sortStr += " erle_erlebnis";
                        break;

                    case 29:
                        sortStr += " sais_saison";
                        break;

                    case 31:
                        sortStr += " weit_weite";
                        break;

                    case 3:
                        sortStr += " lief_lief";
                        break;

                    default:
                        break;
                }
                // A comma is appended only after a real column. Skipped codes therefore leave no
                // double comma, and no comma directly after ORDER BY. For example, "9,18,17"
                // builds " ORDER BY wgru_warengrp, agru_libez," before trimming.
                if (!sortStr.EndsWith(",") && !sortStr.EndsWith(" ORDER BY"))
                {
                    sortStr += ",";
                }
            }
            // If every code was skipped (for example "18,20"), an empty string is returned instead
            // of a bare " ORDER BY".
            if (sortStr == " ORDER BY")
            {
                return string.Empty;
            }
            return _EntferneDasLetzteKomma(sortStr);
        }

        private string _EntferneDasLetzteKomma(string sortierungString)
        {
            return sortierungString.EntferneAmEnde(",");
        }
    }
}
