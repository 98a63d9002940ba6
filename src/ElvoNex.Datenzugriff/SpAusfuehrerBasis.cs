/*
 * Runs one stored procedure per Execute call and turns its outcome into a result. A call takes
 * these steps in order: store the server parameters, let the subclass set _SpAufruf, build the
 * parameters, run them through _Abfrage, then ask the subclass for the result. An exception on the
 * way is logged with the user and the call, and is handed to _VerarbeiteFehler instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Basis der Ausfuehrer einer gespeicherten Prozedur: die Ableitung nennt die Prozedur (_SetzeSpAufruf) und ihre Parameter;
    /// Execute ruft sie ueber den IAbfragenAusfuehrer auf und gibt _ErzeugeRueckgabewert zurueck, bei einem Fehler
    /// _VerarbeiteFehler. Nach InitialisiereAusfuehrer laeuft der Aufruf auf dem uebergebenen Datenzugriff.
    /// </summary>
    public abstract class SpAusfuehrerBasis<TParameter, TErgebnis>
    {
        protected IAbfragenAusfuehrer _Abfrage;
        protected IDbZugriff _DbZugriff;
        protected ServerParameter _ServerParameter;
        protected string _SpAufruf;

        protected SpAusfuehrerBasis() : this(new AbfragenAusfuehrer())
        {
        }

        /// <summary>
        /// Only this constructor and InitialisiereAusfuehrer set _DbZugriff; the other constructors
        /// leave it null.
        /// </summary>
        protected SpAusfuehrerBasis(IDbZugriff dbZugriff) : this(new AbfragenAusfuehrer(dbZugriff))
        {
            _DbZugriff = dbZugriff;
        }

        protected SpAusfuehrerBasis(IAbfragenAusfuehrer abfragenAusfuehrer)
        {
            _Abfrage = abfragenAusfuehrer;
        }

        /// <summary>
        /// Switches both the stored access and the query runner, so later Execute calls run on
        /// dbZugriff.
        /// </summary>
        public void InitialisiereAusfuehrer(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
            _Abfrage.InitialisiereAusfuehrer(dbZugriff);
        }

        public TErgebnis Execute(ServerParameter serverParameter, TParameter parameter)
        {
            _ServerParameter = serverParameter;
            try
            {
                _SetzeSpAufruf();
                // _SetzeSpAufruf must run before _FuehreAus reads _SpAufruf. Parameters are keyed
                // by ParameterName, so two with the same name make ToDictionary throw, and that
                // exception lands in the catch.
                _FuehreAus(_ErzeugeParameter(serverParameter, parameter).ToDictionary(x => x.ParameterName, x => x.Value));
                return _ErzeugeRueckgabewert();
            }
            catch (Exception ex)
            {
                // A null serverParameter logs an empty user id. _SpAufruf holds whatever was last
                // set, which may be null if _SetzeSpAufruf itself failed.
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, _SpAufruf);
                return _VerarbeiteFehler(ex);
            }
        }

        protected abstract void _SetzeSpAufruf();

        protected abstract IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, TParameter buchungsparameter);

        protected abstract TErgebnis _VerarbeiteFehler(Exception exception);

        protected abstract TErgebnis _ErzeugeRueckgabewert();

        /// <summary>
        /// Virtual, so a subclass can run the call another way; the default sends _SpAufruf as
        /// CommandType.StoredProcedure.
        /// </summary>
        protected virtual void _FuehreAus(IDictionary<string, object> parameter)
        {
            _Abfrage.FuehreStatementAus(_ServerParameter, _SpAufruf, parameter, CommandType.StoredProcedure);
        }

        /// <summary>Der Wert der Spalte als TWert; fehlt die Spalte oder ist sie NULL, der Standardwert.</summary>
        protected TWert _ErmittleWert<TWert>(IDataRecord datensatz, string spalte)
        {
            // Column names are compared ignoring case, and the first match wins. A column holding
            // the long 5, read as int?, gives 5 through its underlying type int. DBNull gives
            // null, and a missing column gives the default.
            for (int i = 0; i < datensatz.FieldCount; i++)
            {
                if (string.Equals(datensatz.GetName(i), spalte, StringComparison.OrdinalIgnoreCase))
                {
                    if (datensatz.IsDBNull(i))
                    {
                        return default(TWert);
                    }
                    var zielTyp = Nullable.GetUnderlyingType(typeof(TWert)) ?? typeof(TWert);
                    return (TWert)Convert.ChangeType(datensatz.GetValue(i), zielTyp, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return default(TWert);
        }
    }
}
