namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Handelsmarke (trmk).</summary>
    public interface ITrmkService : IImplementation<Trmk>
    {
    }
}
