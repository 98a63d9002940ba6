namespace GlobaleDefinitionen
{
    /// <summary>Status einer Preismodul-Aktion (pmak_status), der nicht als Zahl im Code steht: eine Kopie einer Aktion.</summary>
    public enum PmaAktionStatus : byte
    {
        Aenderungsauftrag = 6
    }
}
