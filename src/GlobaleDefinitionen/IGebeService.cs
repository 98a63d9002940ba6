namespace GlobaleDefinitionen
{
    /// <summary>Die Geschaeftsbereiche (gebe).</summary>
    public interface IGebeService : IImplementation<Gebe>
    {
    }
}
