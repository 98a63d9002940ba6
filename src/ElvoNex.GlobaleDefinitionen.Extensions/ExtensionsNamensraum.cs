namespace ElvoNex.GlobaleDefinitionen.Extensions
{
    /// <summary>
    /// Der Namensraum ElvoNex.GlobaleDefinitionen.Extensions. TrfsReportImplementation bindet ihn ein, ohne etwas daraus zu nutzen;
    /// die Erweiterungen, die der Code ruft, stehen in GlobaleDefinitionen.Extensions.
    /// </summary>
    internal static class ExtensionsNamensraum
    {
    }
}
