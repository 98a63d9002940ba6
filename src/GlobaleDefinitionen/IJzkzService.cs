namespace GlobaleDefinitionen
{
    /// <summary>Jahreszeitenkennzeichen (jzkz).</summary>
    public interface IJzkzService : IImplementation<Jzkz>
    {
    }
}
