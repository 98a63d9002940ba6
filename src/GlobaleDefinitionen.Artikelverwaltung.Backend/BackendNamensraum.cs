namespace GlobaleDefinitionen.Artikelverwaltung.Backend
{
    /// <summary>
    /// Der Namensraum GlobaleDefinitionen.Artikelverwaltung.Backend. PmaSortierungStringErzeuger bindet ihn ein, ohne etwas
    /// daraus zu nutzen; die Erweiterung, die es ruft, steht in GlobaleDefinitionen.Extensions.
    /// </summary>
    internal static class BackendNamensraum
    {
    }
}
