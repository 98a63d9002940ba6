namespace GlobaleDefinitionen
{
    /// <summary>Die Fedas-Untergruppen (funt).</summary>
    public interface IFuntService : IImplementation<Funt>
    {
    }
}
