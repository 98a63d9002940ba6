namespace ElvoNex.GlobaleDefinitionen.Kasse.Backend.Exceptions
{
    /// <summary>
    /// Der Namensraum der Kassen-Ausnahmen. TrfsReportImplementation bindet ihn ein, ohne etwas daraus zu nutzen.
    /// </summary>
    internal static class ExceptionsNamensraum
    {
    }
}
