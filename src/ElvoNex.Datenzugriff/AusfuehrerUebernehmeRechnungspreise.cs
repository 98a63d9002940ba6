/*
 * Runs the procedure that carries an invoice's prices over into the assigned goods receipts. Only
 * the procedure name and its parameters are defined here.
 */
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Uebernimmt mit der Prozedur INV_UebernehmeRechnungspreise die Preise einer Rechnung in die zugeordneten Wareneingaenge (wpag).</summary>
    public class AusfuehrerUebernehmeRechnungspreise : SpAusfuehrerMitErgebnisErrorCode<BuchungsparameterUebernehmeRechnungspreise, BuchungsergebnisUebernehmeRechnungspreise>, IAusfuehrerUebernehmeRechnungspreise
    {
        protected override void _SetzeSpAufruf()
        {
            _SpAufruf = "dbo.INV_UebernehmeRechnungspreise";
        }

        protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, BuchungsparameterUebernehmeRechnungspreise buchungsparameter)
        {
            // The client and user come from the server parameters. RabatteInArtikel is passed on
            // as given for the procedure to use.
            return new[] { _Abfrage.ErzeugeParameter("@Mandant", serverParameter.Mandant), _Abfrage.ErzeugeParameter("@Userid", serverParameter.Editor), _Abfrage.ErzeugeParameter("@KeyIvod", buchungsparameter.KeyIvod), _Abfrage.ErzeugeParameter("@KeyIvok", buchungsparameter.KeyIvok), _Abfrage.ErzeugeParameter("@RabatteInArtikel", buchungsparameter.RabatteInArtikel) };
        }
    }
}
