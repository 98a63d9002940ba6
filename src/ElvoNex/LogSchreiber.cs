/*
 * Formats one log line from timestamp, level, program, user and text plus an optional exception,
 * writes it to standard error and appends it to the file named by the LogDatei app setting. The
 * other methods all funnel into SchreibeLogEintrag, and a single lock keeps lines from several
 * threads of the process from interleaving.
 */
using System;
using System.Configuration;
using System.IO;
using GlobaleDefinitionen;

namespace ElvoNex
{
    /// <summary>Schreibt Logeintraege auf die Konsole und in die Logdatei aus App.config (Schluessel LogDatei).</summary>
    public static class LogSchreiber
    {
        private static readonly object _Sperre = new object();

        public static void SchreibeLogEintrag(LogLevel level, string text, string userId = null, string programm = null, Exception exception = null)
        {
            // Example: level Debug, programm "IPOS", user "7", text "x" give "<timestamp> Debug
            // [IPOS] 7: x"; the exception text follows on a new line.
            var zeile = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} [{2}] {3}: {4}{5}", DateTime.Now, level, programm, userId, text,
                exception == null ? string.Empty : Environment.NewLine + exception);
            lock (_Sperre)
            {
                Console.Error.WriteLine(zeile);
                var datei = ConfigurationManager.AppSettings["LogDatei"];
                // Without the setting only the console line is written.
                if (!string.IsNullOrEmpty(datei))
                {
                    File.AppendAllText(datei, zeile + Environment.NewLine);
                }
            }
        }

        public static void SchreibeLogEintragMitStacktrace(LogLevel level, string text, string userId, string programm, Exception exception)
        {
            // Without an exception, a new one whose message is the current stack trace is logged
            // so the call site is recorded.
            SchreibeLogEintrag(level, text, userId, programm, exception ?? new Exception(Environment.StackTrace));
        }

        public static void SchreibeException(this Exception exception, string userId = null, string programm = null)
        {
            SchreibeException(LogLevel.Error, exception, userId, programm);
        }

        public static void SchreibeException(LogLevel level, Exception exception, string userId = null, string programm = null)
        {
            SchreibeLogEintrag(level, exception.Message, userId, programm, exception);
        }

        public static FehlerObjekt SchreibeLogEintragUndGebeFehlerObjektZurueck(ServerParameter serverParameter, FehlerObjekt fehlerObjekt)
        {
            // Logs only when the object reports errors, and returns the same object either way so
            // callers can pass it on.
            if (fehlerObjekt != null && fehlerObjekt.HatFehler())
            {
                SchreibeLogEintrag(LogLevel.Error, fehlerObjekt.ToString(), serverParameter == null ? null : serverParameter.UserId, "IPOS");
            }
            return fehlerObjekt;
        }
    }
}
