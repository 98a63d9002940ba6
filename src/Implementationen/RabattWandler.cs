/*
 * Copies rabf discount rows into new objects of type T by reflection, matching properties by name
 * suffix and keeping the input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Wandelt Lieferantenrabatte (rabf) in Zeilen einer anderen Rabatttabelle: jede Spalte rabf_X in die Spalte {tabelle}_X, soweit es sie gibt.</summary>
    public class RabattWandler : IRabattWandler
    {
        public IList<T> Wandle<T>(IList<Rabf> rabatte) where T : new()
        {
            // For example, a T named Prap gives "prap_", so rabf_abc maps to prap_abc.
            var praefix = typeof(T).Name.ToLower() + "_";
            return rabatte.Select(rabatt =>
            {
                var ziel = new T();
                foreach (var quelle in typeof(Rabf).GetProperties().Where(p => p.Name.StartsWith("rabf_")))
                {
                    // Substring(5) drops "rabf_"; a target that lacks the property, or has it
                    // read-only, is skipped.
                    var eigenschaft = typeof(T).GetProperty(praefix + quelle.Name.Substring(5));
                    var wert = quelle.GetValue(rabatt);
                    // Null values are not copied, so the target keeps its default.
                    if (eigenschaft != null && eigenschaft.CanWrite && wert != null)
                    {
                        // For a nullable target, the value is converted to the underlying type; a
                        // value that cannot be converted throws, and the exception is not caught.
                        eigenschaft.SetValue(ziel, Convert.ChangeType(wert, Nullable.GetUnderlyingType(eigenschaft.PropertyType) ?? eigenschaft.PropertyType));
                    }
                }
                return ziel;
            }).ToList();
        }
    }
}
