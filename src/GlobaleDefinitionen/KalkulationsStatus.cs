namespace GlobaleDefinitionen
{
    /// <summary>Stand einer Marktplatzpreis-Aktion (mpak_status); 0 ist neu.</summary>
    public enum KalkulationsStatus : byte
    {
        PreisKalkulationAbgeschloss = 5,
        MarktplatzpreiseGespeichert = 7
    }
}
