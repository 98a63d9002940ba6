namespace GlobaleDefinitionen
{
    /// <summary>Die Marktplaetze der Artikelausfuehrungen (ampl); intern, ohne eigene WCF-Operation.</summary>
    public interface IAmplService : IImplementation<Ampl>
    {
    }
}
