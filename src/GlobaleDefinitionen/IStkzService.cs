namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Sortimentskennzeichen (stkz).</summary>
    public interface IStkzService : IImplementation<Stkz>
    {
    }
}
