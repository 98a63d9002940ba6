/*
 * Finds the size run that holds a list of sizes for one client and returns that run's matching
 * size rows. One SQL read fetches every grps row whose print or entry size is among the requested
 * sizes, along with its grga origin data. The rows are grouped per run in query order and cut down
 * to the matching sizes. When a run is named, the first group with any match wins. Without one,
 * the first group covering all sizes wins; if none does, the result is an empty list.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Abbildungen.Suche;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Sucht die Groessen einer Standardbridge-Zeile in den Groessengaengen (dbo.grps, Fedas-Herkunft aus dbo.grga): eine Groesse
    /// passt, wenn sie die Druck- oder die Eingabegroesse ist. Ohne Groessengang gilt der erste (nach Namen), der alle Groessen hat.
    /// </summary>
    public class BridgeGroessengangErmittler : IBridgeGroessengangErmittler
    {
        private const string _Sql = "SELECT grps_gg, grps_pos_ref, grps_druck, grps_groesse, grga_fedasrefgg, grga_herkunft FROM dbo.grps"
            + " LEFT JOIN dbo.grga ON grga_mandant = grps_mandant AND grga_gg = grps_gg"
            + " WHERE grps_mandant = @Mandant AND (grps_druck = ANY(@Groessen) OR grps_groesse = ANY(@Groessen)) AND (@Gg = '' OR grps_gg = @Gg)"
            + " ORDER BY grps_gg, grps_pos_ref";

        private readonly IAbfragenAusfuehrer _AbfragenAusfuehrer;

        public BridgeGroessengangErmittler() : this(new AbfragenAusfuehrer())
        {
        }

        public BridgeGroessengangErmittler(IAbfragenAusfuehrer abfragenAusfuehrer)
        {
            _AbfragenAusfuehrer = abfragenAusfuehrer;
        }

        public IList<BriGroesseSuche> LadeGroessenFuer(ServerParameter serverParameter, string groessengang, IList<string> groessen)
        {
            var gefunden = new List<BriGroesseSuche>();
            // A null groessengang becomes '' so the query takes its no-filter branch.
            var parameter = new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@Gg", groessengang ?? string.Empty }, { "@Groessen", groessen.ToArray() }
            };
            _AbfragenAusfuehrer.LiesDaten(serverParameter, _Sql, parameter, CommandType.Text, reader =>
                {
                    while (reader.Read())
                    {
                        // pos_ref is narrowed from a 16-bit column to byte. originalgroesse and
                        // eingabegroesse both read grps_groesse, and herkunft stays null when the
                        // LEFT JOIN finds no grga row.
                        gefunden.Add(new BriGroesseSuche
                        {
                            gg = reader.GetString(0),
                            pos_ref = (byte)reader.GetInt16(1),
                            druckgroesse = reader.IsDBNull(2) ? null : reader.GetString(2),
                            eingabegroesse = reader.IsDBNull(3) ? null : reader.GetString(3),
                            originalgroesse = reader.IsDBNull(3) ? null : reader.GetString(3),
                            refgg = reader.IsDBNull(4) ? null : reader.GetString(4),
                            herkunft = reader.IsDBNull(5) ? (byte?)null : (byte)reader.GetInt16(5)
                        });
                    }
                });

            // Example: sizes 38 and 39, run A holding only 38, run B holding both. With no run
            // named, B's two rows are returned; with run A named, A's row for 38 is returned.
            return gefunden.GroupBy(x => x.gg)
                .Select(gang => gang.Where(x => groessen.Contains(x.druckgroesse) || groessen.Contains(x.eingabegroesse)).ToList())
                .FirstOrDefault(gang => string.IsNullOrEmpty(groessengang) ? _HatAlle(gang, groessen) : gang.Any())
                ?? new List<BriGroesseSuche>();
        }

        /// <summary>
        /// True when each requested size is the print or entry size of at least one row in the
        /// group.
        /// </summary>
        private static bool _HatAlle(IList<BriGroesseSuche> gang, IEnumerable<string> groessen)
        {
            return groessen.All(g => gang.Any(x => x.druckgroesse == g || x.eingabegroesse == g));
        }
    }
}
