namespace GlobaleDefinitionen
{
    public interface IMansService : IImplementation<Mans>
    {
    }
}
