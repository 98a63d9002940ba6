namespace GlobaleDefinitionen
{
    /// <summary>Die Mehrwertsteuersaetze (mwst).</summary>
    public interface IMwstService : IImplementation<Mwst>
    {
    }
}
