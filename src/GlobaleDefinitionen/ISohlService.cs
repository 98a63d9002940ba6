namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Sohle (sohl).</summary>
    public interface ISohlService : IImplementation<Sohl>
    {
    }
}
