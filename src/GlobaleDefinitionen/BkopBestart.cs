namespace GlobaleDefinitionen
{
    /// <summary>Bestellart eines Auftrags (bkop_bestart).</summary>
    public enum BkopBestart : byte
    {
        Normal = 0,
        FurFiliale = 1
    }
}
