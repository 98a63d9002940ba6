/*
 * Runs the procedure that assigns free goods receipts of the supplier to an invoice's open
 * positions. Only the procedure name and the parameters are defined here.
 */
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Ordnet mit der Prozedur INV_WeiseWareneingaengeZu den offenen Positionen einer Rechnung (ivop) freie Wareneingaenge (wpag) ihres Lieferanten zu.</summary>
    public class AusfuehrerWeiseWareneingaengeZu : SpAusfuehrerMitErgebnisErrorCode<BuchungsparameterWeiseWareneingaengeZu, BuchungsergebnisWeiseWareneingaengeZu>, IAusfuehrerWeiseWareneingaengeZu
    {
        protected override void _SetzeSpAufruf()
        {
            _SpAufruf = "dbo.INV_WeiseWareneingaengeZu";
        }

        protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, BuchungsparameterWeiseWareneingaengeZu buchungsparameter)
        {
            // The client and user come from the server parameters. The invoice is identified by
            // KeyIvod and KeyIvok.
            return new[] { _Abfrage.ErzeugeParameter("@Mandant", serverParameter.Mandant), _Abfrage.ErzeugeParameter("@Userid", serverParameter.Editor), _Abfrage.ErzeugeParameter("@KeyIvod", buchungsparameter.KeyIvod), _Abfrage.ErzeugeParameter("@KeyIvok", buchungsparameter.KeyIvok) };
        }
    }
}
