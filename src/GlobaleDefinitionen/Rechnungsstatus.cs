namespace GlobaleDefinitionen
{
    /// <summary>Der Status (ivok_status) einer Rechnung: 0 nicht gebucht (nichts zugeordnet), 1 teilweise gebucht (etwas
    /// zugeordnet), 2 gebucht (alle Positionen ganz zugeordnet), wie INV_AktualisiereKopfstatus sie setzt; 9 eine Stornorechnung.</summary>
    public enum Rechnungsstatus
    {
        NichtGebucht = 0,
        TeilweiseGebucht = 1,
        Gebucht = 2,
        Storno = 9
    }
}
