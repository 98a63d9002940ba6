using System;

namespace ElvoNex.Logging
{
    /// <summary>Der Logger, wie ihn aeltere Dienste aufrufen; schreibt ueber LogSchreiber.</summary>
    public static class Logger
    {
        public static void SchreibeException(Exception exception, string userId = null, string programm = null)
        {
            LogSchreiber.SchreibeException(exception, userId, programm);
        }
    }
}
