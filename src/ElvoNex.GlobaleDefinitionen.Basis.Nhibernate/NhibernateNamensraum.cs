namespace ElvoNex.GlobaleDefinitionen.Basis.Nhibernate
{
    /// <summary>Der Namensraum ElvoNex.GlobaleDefinitionen.Basis.Nhibernate. WerteBerechnerBasis bindet ihn ein, ohne etwas daraus zu nutzen.</summary>
    internal static class NhibernateNamensraum
    {
    }
}
