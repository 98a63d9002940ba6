namespace GlobaleDefinitionen
{
    /// <summary>Bestellstatus eines Auftrags (bkop_statusbest).</summary>
    public enum BkopStatusbest : byte
    {
        Neu = 0,
        Bestellt = 1
    }
}
