using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>dbo.opti: eine Option je Mandant, Nummer und Benutzer; eine gelesene Option wird beim Speichern immer geschrieben.</summary>
    public class OptiMapper : FachschluesselDatenMapper<Opti>, IOptiMapper
    {
        public OptiMapper() : base(true, "opti_mandant", "opti_option", "opti_userid")
        {
            SpeichereUnveraenderte = true;
        }
    }
}
