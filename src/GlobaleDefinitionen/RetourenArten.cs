namespace GlobaleDefinitionen
{
    /// <summary>Die Art einer Retoure (rvwp_retourenart).</summary>
    public enum RetourenArten : byte
    {
        Lieferantenretoure = 0,
        Lagerretoure = 1
    }
}
