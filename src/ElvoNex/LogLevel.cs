namespace ElvoNex
{
    /// <summary>Stufe eines Logeintrags; Namen, die dasselbe meinen, teilen sich einen Wert.</summary>
    public enum LogLevel
    {
        Trace = 0,
        TRACE = Trace,
        Debug = 1,
        Information = 2,
        INFO = Information,
        Warning = 3,
        Warn = Warning,
        Warnung = Warning,
        WarningLevel = Warning,
        Error = 4,
        ERROR = Error,
        Fehler = Error,
        Fatal = 5,
        FATAL = Fatal
    }
}
