namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Nhibernate
{
    /// <summary>
    /// Der Namensraum ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Nhibernate. KennzahlenWerteZeitraumImplementation und
    /// KennzahlenWertePromotionImplementation binden ihn ein, ohne etwas daraus zu nutzen; ihre Mapper stehen in ElvoNex.Datenzugriff.
    /// </summary>
    internal static class NhibernateNamensraum
    {
    }
}
