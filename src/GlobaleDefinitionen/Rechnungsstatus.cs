namespace GlobaleDefinitionen
{
    /// <summary>Der Status (ivok_status) einer Rechnung: 0 nicht gebucht (nichts zugeordnet), 9 eine Stornorechnung.</summary>
    public enum Rechnungsstatus
    {
        NichtGebucht = 0,
        Storno = 9
    }
}
