namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Futter (futt).</summary>
    public interface IFuttService : IImplementation<Futt>
    {
    }
}
