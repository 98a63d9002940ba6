/*
 * Compares old and new storage location after trimming both, and reports an Aenderung only when
 * they differ.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;

namespace Implementationen
{
    /// <summary>Vergleicht den Lagerplatz (aaus_lagerplatz); leer und null gelten gleich, Leerzeichen am Rand zaehlen nicht.</summary>
    public class EigenschaftsPrueferLagerplatz : IEigenschaftsPrueferWerteVergleich
    {
        public const string Feldname = "aaus_lagerplatz";

        public Aenderung Pruefe(string alterWert, string neuerWert)
        {
            var alt = (alterWert ?? string.Empty).Trim();
            var neu = (neuerWert ?? string.Empty).Trim();
            if (alt == neu)
            {
                return null;
            }
            // Example: " A1 " against "A1" returns null; "" against "B2" gives AlterWert null and
            // NeuerWert "B2".
            return new Aenderung { Feldname = Feldname, AlterWert = alt.Length == 0 ? null : alt, NeuerWert = neu.Length == 0 ? null : neu };
        }
    }
}
