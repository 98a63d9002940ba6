/*
 * Runs plain statements and stored-procedure calls through an IDbZugriff, which is either injected
 * or created by DatenzugriffFabrik on first use. For procedures, _Befehl rewrites the name into a
 * SELECT over a function call. _MitWert binds only the parameters that carry a value, so null
 * arguments appear as NULL literals rather than bound parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;
using Npgsql;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Fuehrt Befehle ueber IDbZugriff aus. Eine gespeicherte Prozedur ("[dbo].[Name]") ist in PostgreSQL eine Funktion
    /// gleichen Namens: sie wird mit "SELECT * FROM dbo.Name(@a, @b, ...)" in der Reihenfolge der Parameter aufgerufen,
    /// ein Parameter ohne Wert als NULL.
    /// </summary>
    public class AbfragenAusfuehrer : IAbfragenAusfuehrer
    {
        private IDbZugriff _DbZugriff;

        public AbfragenAusfuehrer()
        {
        }

        public AbfragenAusfuehrer(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        private IDbZugriff DbZugriff
        {
            // The connection is created on first access and then reused; InitialisiereAusfuehrer
            // can replace it.
            get { return _DbZugriff ?? (_DbZugriff = DatenzugriffFabrik.ErzeugeDbZugriff()); }
        }

        public void InitialisiereAusfuehrer(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public IDataParameter ErzeugeParameter(string name, object wert)
        {
            return new NpgsqlParameter(name, wert ?? DBNull.Value);
        }

        public int FuehreStatementAus(ServerParameter serverParameter, string statement, IDictionary<string, object> parameter, CommandType typ)
        {
            return DbZugriff.FuehreBefehlAus(_Befehl(statement, parameter, typ), _MitWert(parameter));
        }

        public void LiesDaten(ServerParameter serverParameter, string statement, IDictionary<string, object> parameter, CommandType typ, Action<IDataReader> leser)
        {
            DbZugriff.LiesDaten(_Befehl(statement, parameter, typ), _MitWert(parameter), leser);
        }

        private static string _Befehl(string statement, IDictionary<string, object> parameter, CommandType typ)
        {
            if (typ != CommandType.StoredProcedure)
            {
                return statement;
            }
            // For example, "[dbo].[HoleDaten]" with {"@a": 1, "b": null} becomes "SELECT * FROM
            // dbo.HoleDaten(@a, NULL)". A key written with or without @ gets exactly one @, and
            // arguments follow the dictionary's enumeration order.
            var argumente = (parameter ?? new Dictionary<string, object>()).Select(x => _HatWert(x.Value) ? "@" + x.Key.TrimStart('@') : "NULL");
            return "SELECT * FROM " + statement.Replace("[", string.Empty).Replace("]", string.Empty) + "(" + string.Join(", ", argumente) + ")";
        }

        private static Dictionary<string, object> _MitWert(IDictionary<string, object> parameter)
        {
            // This applies to every command type, so a plain statement also loses its null-valued
            // parameters.
            return (parameter ?? new Dictionary<string, object>()).Where(x => _HatWert(x.Value)).ToDictionary(x => x.Key, x => x.Value);
        }

        private static bool _HatWert(object wert)
        {
            return wert != null && wert != DBNull.Value;
        }
    }
}
