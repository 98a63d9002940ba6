namespace GlobaleDefinitionen
{
    /// <summary>Die Mehrwertsteuerkennzeichen (mwkz).</summary>
    public interface IMwkzService : IImplementation<Mwkz>
    {
    }
}
