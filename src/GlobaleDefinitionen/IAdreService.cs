namespace GlobaleDefinitionen
{
    /// <summary>Die Adressen (adre).</summary>
    public interface IAdreService : IImplementation<Adre>
    {
    }
}
