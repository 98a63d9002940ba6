namespace GlobaleDefinitionen
{
    /// <summary>Wareneingangsstatus eines Auftrags (bkop_statuswe): 0 = offen.</summary>
    public enum BkopStatuswe : byte
    {
        Offen = 0,
        Teilgeliefert = 1,
        Erledigt = 2
    }
}
