/*
 * Converts a string to T through Convert.ChangeType with the invariant culture, so "1.5" gives 1.5
 * as a decimal on every machine; text that cannot be parsed throws.
 */
using System;
using System.Globalization;

namespace GlobaleDefinitionen
{
    /// <summary>Wandelt Texte in Werte eines Typs.</summary>
    public static class TypCaster
    {
        public static T CastStringToT1<T>(string wert)
        {
            return (T)Convert.ChangeType(wert, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
