namespace GlobaleDefinitionen
{
    /// <summary>NOS-Auswahl einer Marktplatzpreis-Aktion: alle Artikel, nur NOS-aktive oder nur nicht NOS-aktive.</summary>
    public enum MpakNos : byte
    {
        Alle = 0,
        Aktiv = 1,
        Inaktiv = 2
    }
}
