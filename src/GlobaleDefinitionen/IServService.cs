namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Service (serv).</summary>
    public interface IServService : IImplementation<Serv>
    {
    }
}
