using System;

namespace ElvoNex.Exceptions
{
    /// <summary>Die EDIFACT-Nachrichten konnten nicht geschrieben werden (kein Exportverzeichnis eingestellt).</summary>
    public class EdiExportException : Exception
    {
        public EdiExportException(string meldung) : base(meldung)
        {
        }
    }
}
