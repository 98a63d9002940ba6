namespace ElvoNex.Extensions
{
    /// <summary>
    /// Der Namensraum ElvoNex.Extensions. SchaufensterArtikelMarktplatzErmittler bindet ihn ein, ohne etwas daraus zu nutzen;
    /// die Erweiterungen, die der Code ruft, stehen in GlobaleDefinitionen.Extensions.
    /// </summary>
    internal static class ExtensionsNamensraum
    {
    }
}
