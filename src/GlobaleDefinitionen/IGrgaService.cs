namespace GlobaleDefinitionen
{
    /// <summary>Die aus FEDAS-Groessengaengen erzeugten Groessengaenge (grga).</summary>
    public interface IGrgaService : IImplementation<Grga>
    {
    }
}
