/*
 * Runs SQL with named parameters as a command, a scalar query or a reader callback, and tracks
 * whether a transaction is open.
 */
using System.Collections.Generic;
using System.Data;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Zugriff auf die Datenbank: Befehle ausfuehren, in oder ausserhalb einer Transaktion.</summary>
    public interface IDbZugriff
    {
        bool IstInTransaktion { get; }
        /// <summary>
        /// A transaction is started, then either ended or cancelled; IstInTransaktion reports
        /// whether one is open.
        /// </summary>
        void TransaktionStartet();
        void TransaktionBeendet();
        void TransaktionAbbrechen();
        int FuehreBefehlAus(string sql, IDictionary<string, object> parameter);
        object HoleSkalar(string sql, IDictionary<string, object> parameter);
        /// <summary>
        /// Rows reach the caller through the leser callback rather than as a returned reader.
        /// </summary>
        void LiesDaten(string sql, IDictionary<string, object> parameter, System.Action<IDataReader> leser);
    }
}
