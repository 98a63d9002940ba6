using System;
using System.Collections.Generic;
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Fuehrt SQL-Text oder gespeicherte Prozeduren (CommandType.StoredProcedure) auf einem Datenzugriff aus.</summary>
    public interface IAbfragenAusfuehrer
    {
        /// <summary>Alle folgenden Befehle laufen auf diesem Datenzugriff (etwa in seiner Transaktion).</summary>
        void InitialisiereAusfuehrer(IDbZugriff dbZugriff);

        IDataParameter ErzeugeParameter(string name, object wert);

        int FuehreStatementAus(ServerParameter serverParameter, string statement, IDictionary<string, object> parameter, CommandType typ);

        void LiesDaten(ServerParameter serverParameter, string statement, IDictionary<string, object> parameter, CommandType typ, Action<IDataReader> leser);
    }
}
