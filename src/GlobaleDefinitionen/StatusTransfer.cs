namespace GlobaleDefinitionen
{
    /// <summary>Stand einer Transferposition (lsbp_status), in der Reihenfolge des Ablaufs.</summary>
    public enum StatusTransfer : short
    {
        Gedruckt = 1,
        Zwischengebucht = 2,
        Eingebucht = 3,
        Storniert = 4,
        Retoure = 5
    }
}
