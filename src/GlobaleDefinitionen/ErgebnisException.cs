using System;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Ausnahme, die zu einem Ergebnis wird: fachlich (Fehlschlag) oder fatal (unerwarteter Fehler).</summary>
    public abstract class ErgebnisException : Exception
    {
        protected ErgebnisException(string meldung) : base(meldung)
        {
            Fehler = new FehlerObjekt(meldung);
        }

        protected ErgebnisException(FehlerObjekt fehler) : base(fehler == null ? string.Empty : fehler.ToString())
        {
            Fehler = fehler ?? new FehlerObjekt();
        }

        public FehlerObjekt Fehler { get; private set; }

        /// <summary>true: ein unerwarteter Fehler, der geloggt wird; false: eine fachliche Meldung an den Benutzer.</summary>
        public abstract bool FatalFehlerhaft();
    }
}
