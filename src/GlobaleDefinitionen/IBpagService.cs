namespace GlobaleDefinitionen
{
    public interface IBpagService : IImplementation<Bpag>
    {
    }
}
