/*
 * Runs the procedure that removes an invoice's assignments to goods receipts. Only the procedure
 * name and its parameter list are defined here; the error-code handling comes from the base class.
 */
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Hebt mit der Prozedur INV_LoeseRechnungszuordnungenAuf die Zuordnungen (wezi) einer Rechnung zu Wareneingaengen auf.</summary>
    public class AusfuehrerLoeseRechnungszuordnungenAuf : SpAusfuehrerMitErgebnisErrorCode<IBuchungsparameterLoeseRechnungszuordnungenAuf, BuchungsergebnisLoeseRechnungszuordnungenAuf>, IAusfuehrerLoeseRechnungszuordnungenAuf
    {
        protected override void _SetzeSpAufruf()
        {
            _SpAufruf = "dbo.INV_LoeseRechnungszuordnungenAuf";
        }

        protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, IBuchungsparameterLoeseRechnungszuordnungenAuf buchungsparameter)
        {
            // The client and user come from the server parameters. A null list of wezi keys is
            // sent as an empty string.
            return new[] { _Abfrage.ErzeugeParameter("@Mandant", serverParameter.Mandant), _Abfrage.ErzeugeParameter("@Userid", serverParameter.Editor), _Abfrage.ErzeugeParameter("@KeyIvod", buchungsparameter.KeyIvod), _Abfrage.ErzeugeParameter("@KeyIvok", buchungsparameter.KeyIvok), _Abfrage.ErzeugeParameter("@KeyWezi", buchungsparameter.StringlisteKeyWezi ?? string.Empty) };
        }
    }
}
