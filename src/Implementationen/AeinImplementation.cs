/*
 * Reads column settings from aein through the mapper, filtered by context and visibility. One
 * method maps the visible Kennzahlen entries back onto the field names the caller passes in. The
 * other returns the visible Merkmalsbearbeitung entries in their configured order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Einstellungenverwaltung;

namespace Implementationen
{
    /// <summary>Spalteneinstellungen (aein): welche Felder in einem Kontext sichtbar sind.</summary>
    public class AeinImplementation : ImplementationenBasis<Aein, IAeinMapper>, IAeinService, IImplementation<Aein>
    {
        /// <summary>
        /// These values are compared for equality with aein_kontext, so they must match the stored
        /// text exactly.
        /// </summary>
        public const string KontextKennzahlen = "Kennzahlen";
        public const string KontextMerkmalsbearbeitung = "Merkmalsbearbeitung";

        public AeinImplementation() : base(new AeinMapper())
        {
        }

        public AeinImplementation(IAeinMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public IList<string> ErmittleSichtbareKennzahlenFelder(ServerParameter serverParameter, IList<string> kennzahlenFelder)
        {
            // Null or empty input returns an empty list without querying.
            if (kennzahlenFelder == null || kennzahlenFelder.Count == 0)
            {
                return new List<string>();
            }
            try
            {
                var sichtbar = Mapper.HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "aein_kontext", KontextKennzahlen),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "aein_istSichtbar", true)
                });
                // Keys are trimmed and compared case-insensitively, but the result uses the
                // caller's spelling; e.g. a stored " umsatz " with input ["Umsatz"] yields
                // "Umsatz", and Distinct keeps it once even when several rows match it.
                return sichtbar
                    .Select(x => (x.aein_key_aein ?? string.Empty).Trim())
                    .Where(x => kennzahlenFelder.Any(feld => string.Equals(feld, x, StringComparison.OrdinalIgnoreCase)))
                    .Select(x => kennzahlenFelder.First(feld => string.Equals(feld, x, StringComparison.OrdinalIgnoreCase)))
                    .Distinct()
                    .ToList();
            }
            catch (Exception ex)
            {
                // Any failure is logged and answered with an empty list, which the caller cannot
                // tell apart from there being no visible field.
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                return new List<string>();
            }
        }

        public IList<Aein> HoleMerkmaleFuer(ServerParameter serverParameter, string spaltenDefinition)
        {
            // The filtered rows are sorted in memory by aein_reihenfolge after the mapper returns
            // them.
            return Mapper.HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "aein_kontext", KontextMerkmalsbearbeitung),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "aein_istSichtbar", true)
            }).OrderBy(x => x.aein_reihenfolge).ToList();
        }
    }
}
