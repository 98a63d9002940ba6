namespace GlobaleDefinitionen
{
    /// <summary>Ein fachlicher Fehler: wird zum Fehlschlag mit dieser Meldung.</summary>
    public class ErgebnisFehler : ErgebnisException
    {
        public ErgebnisFehler(string meldung) : base(meldung)
        {
        }

        public ErgebnisFehler(FehlerObjekt fehler) : base(fehler)
        {
        }

        public override bool FatalFehlerhaft()
        {
            return false;
        }
    }
}
