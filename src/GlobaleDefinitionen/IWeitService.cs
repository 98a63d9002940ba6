namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Weite (weit).</summary>
    public interface IWeitService : IImplementation<Weit>
    {
    }
}
