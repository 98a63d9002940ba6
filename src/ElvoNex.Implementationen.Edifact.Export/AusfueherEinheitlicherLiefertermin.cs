/*
 * Prepares a call of the stored procedure BES_EinheitlicherLiefertermin for one order.
 * _SetzeSpAufruf names the procedure, and _ErzeugeParameter supplies client, user and order
 * number. Running the call and building the result with its error code is left to the generic
 * base.
 */
using System.Data;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Edifact.Export
{
    /// <summary>Setzt mit der Prozedur BES_EinheitlicherLiefertermin die Liefertermine der Positionen eines Auftrags auf einen gemeinsamen Termin.</summary>
    public class AusfueherEinheitlicherLiefertermin : SpAusfuehrerMitErgebnisErrorCode<BuchungsparameterEinheitlicherLiefertermin, BuchungsergebnisEinheitlicherLiefertermin>, IAusfueherEinheitlicherLiefertermin
    {
        protected override void _SetzeSpAufruf()
        {
            _SpAufruf = "dbo.BES_EinheitlicherLiefertermin";
        }

        protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, BuchungsparameterEinheitlicherLiefertermin buchungsparameter)
        {
            // The names must match the procedure's parameters: client from Mandant, user from
            // Editor, order from BestNr.
            return new[] { _Abfrage.ErzeugeParameter("@Mandant", serverParameter.Mandant), _Abfrage.ErzeugeParameter("@Userid", serverParameter.Editor), _Abfrage.ErzeugeParameter("@BestNr", buchungsparameter.BestNr) };
        }
    }
}
