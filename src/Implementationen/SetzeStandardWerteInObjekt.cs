/*
 * Writes stored default values back into an object. The compiled expression picks the target,
 * which can be the object itself or a part of it. Each default whose stand_bez names a writable
 * public property of that target is converted from invariant text to the property type; other
 * names are skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Traegt jeden Standardwert in die gleichnamige Eigenschaft (stand_bez) des Objekts ein, das der Ausdruck waehlt.</summary>
    public class SetzeStandardWerteInObjekt<T> : IStandardwerteAufgabe<T>
    {
        private readonly Func<T, object> _Ziel;

        public SetzeStandardWerteInObjekt(Expression<Func<T, object>> ausdruck)
        {
            _Ziel = ausdruck.Compile();
        }

        public void Ausfuehren(ServerParameter parameter, T objekt, List<Standardwert> standardwerte, string controlKonstante)
        {
            var ziel = _Ziel(objekt);
            foreach (var standardwert in standardwerte)
            {
                var eigenschaft = ziel.GetType().GetProperty(standardwert.stand_bez ?? string.Empty);
                if (eigenschaft == null || !eigenschaft.CanWrite)
                {
                    continue;
                }
                var typ = Nullable.GetUnderlyingType(eigenschaft.PropertyType);
                // Empty text sets null only for nullable or reference types, so "" clears an int?
                // property. Into a plain int, "" goes to ChangeType, whose FormatException ends
                // the loop. A value of "2.5" into a decimal? becomes 2.5.
                eigenschaft.SetValue(ziel, string.IsNullOrEmpty(standardwert.stand_wert) && (typ != null || !eigenschaft.PropertyType.IsValueType)
                    ? null
                    : Convert.ChangeType(standardwert.stand_wert, typ ?? eigenschaft.PropertyType, CultureInfo.InvariantCulture));
            }
        }
    }
}
