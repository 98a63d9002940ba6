/*
 * Widens a timestamp to the start or the end of its calendar day, so it can serve as an inclusive
 * day range.
 */
using System;

namespace GlobaleDefinitionen.Extensions
{
    public static class DatumExtensions
    {
        /// <summary>Der Tag um 00:00:00.</summary>
        public static DateTime SetzeZeitAufTagesAnfang(this DateTime datum)
        {
            return datum.Date;
        }

        /// <summary>Der Tag um 23:59:59.</summary>
        public static DateTime SetzeZeitAufTagesEnde(this DateTime datum)
        {
            // Example: 14:30 becomes the next midnight minus one second, which is 23:59:59.
            // Fractions of a second after that are not covered.
            return datum.Date.AddDays(1).AddSeconds(-1);
        }
    }
}
