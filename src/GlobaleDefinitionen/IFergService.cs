namespace GlobaleDefinitionen
{
    /// <summary>Die Listeneinstellungen (ferg).</summary>
    public interface IFergService : IImplementation<Ferg>
    {
    }
}
