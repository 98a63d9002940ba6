namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Parameter einer Buchung, die eine gespeicherte Prozedur ausfuehrt (SpAusfuehrerMitErgebnisErrorCode).</summary>
    public interface IBuchungsparameter
    {
    }
}
