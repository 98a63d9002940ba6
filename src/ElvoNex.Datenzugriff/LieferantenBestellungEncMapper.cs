namespace ElvoNex.Datenzugriff
{
    /// <summary>Der Mapper der Lieferantenbestellungen fuer eine verschluesselte Datenbank (Option 5010). Keine der Spalten,
    /// die er liest, ist verschluesselt; er liest darum dasselbe wie der einfache Mapper.</summary>
    public class LieferantenBestellungEncMapper : LieferantenBestellungMapper
    {
    }
}
