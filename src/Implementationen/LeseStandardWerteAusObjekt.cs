/*
 * Collects an object's readable and writable properties whose names start with its lowercased
 * class name plus an underscore. For each one, it appends a default value to the caller's list
 * holding the mandant, control, default editor, property name and invariant value text. The list
 * is neither cleared nor de-duplicated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Liest die Spalten-Eigenschaften eines Objekts (Rvwp: rvwp_…) als Standardwerte fuer alle Benutzer der Maske.</summary>
    public class LeseStandardWerteAusObjekt
    {
        public void Ausfuehren(ServerParameter parameter, object objekt, List<Standardwert> standardwerte, string controlKonstante)
        {
            // A class Rvwp gives the prefix rvwp_, matched case-insensitively, so rvwp_menge
            // qualifies but Status does not.
            var praefix = objekt.GetType().Name.ToLowerInvariant() + "_";
            foreach (var eigenschaft in objekt.GetType().GetProperties())
            {
                if (eigenschaft.CanRead && eigenschaft.CanWrite && eigenschaft.Name.StartsWith(praefix, StringComparison.OrdinalIgnoreCase))
                {
                    // A null value becomes an empty string, and numbers use invariant format, so
                    // 1.5 is stored as "1.5" in any culture.
                    standardwerte.Add(new Standardwert
                    {
                        stand_mandant = parameter.Mandant,
                        stand_control = controlKonstante,
                        stand_editor = Konstanten.DefaultEditor,
                        stand_bez = eigenschaft.Name,
                        stand_wert = Convert.ToString(eigenschaft.GetValue(objekt), CultureInfo.InvariantCulture)
                    });
                }
            }
        }
    }
}
