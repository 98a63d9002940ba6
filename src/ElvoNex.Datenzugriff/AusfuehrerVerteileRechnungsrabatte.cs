/*
 * Runs the procedure that spreads an invoice's discount over its positions. Only the procedure
 * name and the four parameters are defined here.
 */
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Verteilt mit der Prozedur INV_VerteileRechnungsrabatte den Rabatt einer Rechnung (ivok) auf ihre Positionen (ivop).</summary>
    public class AusfuehrerVerteileRechnungsrabatte : SpAusfuehrerMitErgebnisErrorCode<BuchungsparameterVerteileRechnungsrabatte, BuchungsergebnisVerteileRechnungsrabatte>, IAusfuehrerVerteileRechnungsrabatte
    {
        protected override void _SetzeSpAufruf()
        {
            _SpAufruf = "dbo.INV_VerteileRechnungsrabatte";
        }

        protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, BuchungsparameterVerteileRechnungsrabatte buchungsparameter)
        {
            // The client and user come from the server parameters. The invoice is identified by
            // KeyIvod and KeyIvok.
            return new[] { _Abfrage.ErzeugeParameter("@Mandant", serverParameter.Mandant), _Abfrage.ErzeugeParameter("@Userid", serverParameter.Editor), _Abfrage.ErzeugeParameter("@KeyIvod", buchungsparameter.KeyIvod), _Abfrage.ErzeugeParameter("@KeyIvok", buchungsparameter.KeyIvok) };
        }
    }
}
