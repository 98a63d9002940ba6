namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Absatz (absa).</summary>
    public interface IAbsaService : IImplementation<Absa>
    {
    }
}
