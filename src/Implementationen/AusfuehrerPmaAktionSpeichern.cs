/*
 * Runs the stored procedure dbo.SWR_AktionsPreise_Aktualisieren_IPOS through the inherited
 * executor that returns a result with an error code. This subclass supplies only the procedure
 * name and three parameters: the client, the user and the promotion.
 */
using System.Data;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class AusfuehrerPmaAktionSpeichern : SpAusfuehrerMitErgebnisErrorCode<IPmaAktionSpeichernParameter, PmaAktionSpeichernErgebnis>, IAusfuehrerPmaAktionSpeichern
    {
        public AusfuehrerPmaAktionSpeichern()
        {
        }

        public AusfuehrerPmaAktionSpeichern(IDbZugriff dbZugriff) : base(dbZugriff)
        {
        }

        public AusfuehrerPmaAktionSpeichern(IAbfragenAusfuehrer abfrage) : base(abfrage)
        {
        }

        protected override void _SetzeSpAufruf()
        {
            // Sets the inherited field that holds the procedure name.
            _SpAufruf = "dbo.SWR_AktionsPreise_Aktualisieren_IPOS";
        }

        protected override IDataParameter[] _ErzeugeParameter(GlobaleDefinitionen.ServerParameter serverParameter, IPmaAktionSpeichernParameter buchungsparameter)
        {
            // Unlike the closing procedure, this one gets no label or print job parameters.
            return new[] {_Abfrage.ErzeugeParameter("@Mandant", serverParameter.Mandant), _Abfrage.ErzeugeParameter("@Userid", serverParameter.Editor), _Abfrage.ErzeugeParameter("@Aktion", buchungsparameter.Aktion)};
        }
    }
}
