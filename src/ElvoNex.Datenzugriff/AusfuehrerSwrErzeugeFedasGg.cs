/*
 * Runs the procedure that creates the client's own size range for a FEDAS size range. Only the
 * procedure name and its parameters are defined here.
 */
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Erzeugt mit der Prozedur SWR_ErzeugeFedasGg zu einem FEDAS-Groessengang der Standardbridge den eigenen Groessengang (grga).</summary>
    public class AusfuehrerSwrErzeugeFedasGg : SpAusfuehrerMitErgebnisErrorCode<IBuchungsparameterSwrErzeugeFedasGg, BuchungsergebnisSwrErzeugeFedasGg>, IAusfuehrerSwrErzeugeFedasGg
    {
        protected override void _SetzeSpAufruf()
        {
            _SpAufruf = "dbo.SWR_ErzeugeFedasGg";
        }

        protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, IBuchungsparameterSwrErzeugeFedasGg buchungsparameter)
        {
            // The client and user come from the server parameters. Herkunft is cast to short
            // before it is passed.
            return new[] { _Abfrage.ErzeugeParameter("@Mandant", serverParameter.Mandant), _Abfrage.ErzeugeParameter("@Userid", serverParameter.Editor), _Abfrage.ErzeugeParameter("@FedasGg", buchungsparameter.FedasGg), _Abfrage.ErzeugeParameter("@FedasRefGg", buchungsparameter.FedasRefGg), _Abfrage.ErzeugeParameter("@Herkunft", (short)buchungsparameter.Herkunft) };
        }
    }
}
