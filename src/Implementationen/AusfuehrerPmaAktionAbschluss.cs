/*
 * Runs the stored procedure dbo.SWR_AktionsPreise_IPOS through the inherited executor that returns
 * a result with an error code. This subclass only supplies the procedure name and its parameter
 * set: client and user come from the server parameters, and the promotion and label print settings
 * come from the booking parameters.
 */
using System.Data;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class AusfuehrerPmaAktionAbschluss : SpAusfuehrerMitErgebnisErrorCode<IPmaAktionAbschlussParameter, PmaAktionAbschlussErgebnis>, IAusfuehrerPmaAktionAbschluss
    {
        public AusfuehrerPmaAktionAbschluss()
        {
        }

        public AusfuehrerPmaAktionAbschluss(IDbZugriff dbZugriff) : base(dbZugriff)
        {
        }

        public AusfuehrerPmaAktionAbschluss(IAbfragenAusfuehrer abfrage) : base(abfrage)
        {
        }

        protected override void _SetzeSpAufruf()
        {
            // Sets the inherited field that holds the procedure name.
            _SpAufruf = "dbo.SWR_AktionsPreise_IPOS";
        }

        protected override IDataParameter[] _ErzeugeParameter(GlobaleDefinitionen.ServerParameter serverParameter, IPmaAktionAbschlussParameter buchungsparameter)
        {
            // The parameter names must match those declared by the procedure. Mandant and Editor
            // come from the server context, and the other four come from the booking parameters.
            return new[] {_Abfrage.ErzeugeParameter("@Mandant", serverParameter.Mandant), _Abfrage.ErzeugeParameter("@Userid", serverParameter.Editor), _Abfrage.ErzeugeParameter("@Aktion", buchungsparameter.Aktion), _Abfrage.ErzeugeParameter("@EtikettenTyp", buchungsparameter.EtikettenTyp), _Abfrage.ErzeugeParameter("@DruckJobErstellen", buchungsparameter.DruckJobErstellen), _Abfrage.ErzeugeParameter("@NeuerDruckJob", buchungsparameter.NeuerDruckJob)};
        }
    }
}
