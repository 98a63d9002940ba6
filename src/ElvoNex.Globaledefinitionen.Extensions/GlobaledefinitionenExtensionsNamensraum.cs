namespace ElvoNex.Globaledefinitionen.Extensions
{
    /// <summary>
    /// Der Namensraum ElvoNex.Globaledefinitionen.Extensions (kleines "d"). DispoImplementation bindet ihn ein, ohne etwas
    /// daraus zu nutzen; die Erweiterungen, die es ruft, stehen in GlobaleDefinitionen.Extensions.
    /// </summary>
    internal static class GlobaledefinitionenExtensionsNamensraum
    {
    }
}
