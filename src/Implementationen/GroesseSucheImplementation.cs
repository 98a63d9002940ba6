/*
 * Looks up sizes from a combined search text. The text is split on the separator from
 * GroessengangGroesseBearbeiter, and grps is queried for the caller's mandant with both parts
 * matched exactly. Results are ordered by PosRef and capped at maximaleAnzahlTreffer; each row is
 * read into a GroesseSuche with its PosRef and size text.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Groessen (grps) des Mandanten zu einem Suchtext "Groessengang|Groesse".</summary>
    public class GroesseSucheImplementation : IGroesseSucheService
    {
        private const string _Sql = "SELECT grps_pos_ref, grps_groesse FROM dbo.grps"
            + " WHERE grps_mandant = @Mandant AND grps_gg = @Gg AND grps_groesse = @Groesse ORDER BY grps_pos_ref LIMIT @Anzahl";

        public IList<GroesseSuche> HoleSuchergebnis(ServerParameter serverParameter, string suchText, int maximaleAnzahlTreffer)
        {
            if (serverParameter == null) throw new ArgumentNullException(nameof(serverParameter));
            // A null text is treated as empty, which splits into a single part.
            var teile = (suchText ?? string.Empty).Split(GroessengangGroesseBearbeiter.Trennzeichen);
            var ergebnis = new List<GroesseSuche>();
            // Anything but exactly two parts returns an empty list without a query: no separator,
            // or an extra one as in "A|B|C".
            if (teile.Length != 2) return ergebnis;
            var parameter = new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@Gg", teile[0] }, { "@Groesse", teile[1] }, { "@Anzahl", maximaleAnzahlTreffer }
            };
            DatenzugriffFabrik.ErzeugeDbZugriff().LiesDaten(_Sql, parameter, reader =>
            {
                while (reader.Read())
                {
                    // Convert.ToByte throws OverflowException for a PosRef above 255.
                    ergebnis.Add(new GroesseSuche { grps_pos_ref = Convert.ToByte(reader["grps_pos_ref"]), grps_groesse = reader["grps_groesse"] as string });
                }
            });
            return ergebnis;
        }
    }
}
