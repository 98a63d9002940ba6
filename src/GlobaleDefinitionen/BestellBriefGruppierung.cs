namespace GlobaleDefinitionen
{
    /// <summary>Wie der Bestellbrief seine Artikel gruppiert. Die Grossschreibungen sind die Namen des Mailversands fuer dieselben Werte.</summary>
    public enum BestellBriefGruppierung
    {
        Keine = 0,
        Position = 1,
        FilialweiseGetrennt = 2,
        Artikelweise = 3,
        GESAMT = Keine,
        FILIALENWEISE = FilialweiseGetrennt,
        ARTIKELWEISE = Artikelweise
    }
}
