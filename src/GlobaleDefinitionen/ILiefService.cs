namespace GlobaleDefinitionen
{
    public interface ILiefService : IImplementation<Lief>
    {
    }
}
