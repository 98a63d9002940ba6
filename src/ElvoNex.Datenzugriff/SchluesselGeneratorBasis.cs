/*
 * Hands out keys by upserting a counter row per mandant and table in dbo.schl and returning its
 * new value.
 */
using System;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Vergibt je Mandant und Tabelle fortlaufende Schluessel aus dem Zaehler in dbo.schl.</summary>
    public class SchluesselGeneratorBasis : ISchluesselGeneratorBasis
    {
        /// <summary>
        /// The first request for a mandant and table inserts 1. Later requests hit the conflict on
        /// those two columns, add 1 to schl_letzter and return the result: a stored 41 gives 42.
        /// Insert and increment happen in a single statement.
        /// </summary>
        private const string _SqlNaechsterSchluessel = @"
INSERT INTO dbo.schl (schl_mandant, schl_tabelle, schl_letzter) VALUES (@Mandant, @Tabelle, 1)
    ON CONFLICT (schl_mandant, schl_tabelle) DO UPDATE SET schl_letzter = schl.schl_letzter + 1
RETURNING schl_letzter";

        private IDbZugriff _DbZugriff;

        public SchluesselGeneratorBasis() : this(DatenzugriffFabrik.ErzeugeDbZugriff())
        {
        }

        public SchluesselGeneratorBasis(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        /// <summary>Die Schluessel kommen ab jetzt aus diesem Zugriff (etwa in dessen Transaktion).</summary>
        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public int HoleSchluesselFuer(ServerParameter serverParameter, string tabelle)
        {
            // An empty table name also raises ArgumentNullException.
            if (string.IsNullOrEmpty(tabelle))
            {
                throw new ArgumentNullException("tabelle");
            }
            // The table name is lowercased, so "Sarz" and "sarz" share one counter.
            return Convert.ToInt32(_DbZugriff.HoleSkalar(_SqlNaechsterSchluessel,
                new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant }, { "@Tabelle", tabelle.ToLowerInvariant() } }));
        }
    }
}
