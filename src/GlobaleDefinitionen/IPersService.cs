namespace GlobaleDefinitionen
{
    /// <summary>Das Personal (pers).</summary>
    public interface IPersService : IImplementation<Pers>
    {
    }
}
