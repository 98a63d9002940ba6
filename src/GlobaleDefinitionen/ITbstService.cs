namespace GlobaleDefinitionen
{
    /// <summary>Die Textbausteine (tbst).</summary>
    public interface ITbstService : IImplementation<Tbst>
    {
    }
}
