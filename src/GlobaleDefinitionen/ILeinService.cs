namespace GlobaleDefinitionen
{
    /// <summary>Die Standardwerte des Artikelimports je Lieferant (lein).</summary>
    public interface ILeinService : IImplementation<Lein>
    {
    }
}
