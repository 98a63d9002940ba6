/*
 * Marks an exception as an unexpected error.
 */
namespace GlobaleDefinitionen
{
    /// <summary>Ein unerwarteter Fehler: wird geloggt und zu Ergebnis.UnerwarteterFehler.</summary>
    public class ErgebnisUnerwarteterFehler : ErgebnisException
    {
        public ErgebnisUnerwarteterFehler(string meldung) : base(meldung)
        {
        }

        public ErgebnisUnerwarteterFehler(FehlerObjekt fehler) : base(fehler)
        {
        }

        public override bool FatalFehlerhaft()
        {
            // Always true, unlike ErgebnisFehler.
            return true;
        }
    }
}
