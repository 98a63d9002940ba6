namespace ElvoNex.Datenzugriff.Extensions
{
    /// <summary>
    /// Der Namensraum ElvoNex.Datenzugriff.Extensions. TrfsReportImplementation bindet ihn ein, ohne etwas daraus zu nutzen.
    /// </summary>
    internal static class DatenzugriffExtensionsNamensraum
    {
    }
}
