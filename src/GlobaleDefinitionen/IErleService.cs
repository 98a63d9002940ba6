namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Erlebnis (erle).</summary>
    public interface IErleService : IImplementation<Erle>
    {
    }
}
