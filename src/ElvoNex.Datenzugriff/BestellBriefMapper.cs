using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Mapper des Bestellbriefs. Er hat keine eigene Tabelle: BestellBriefImplementation setzt den Brief aus Kopf, Mandant,
    /// Filialen und Artikeln zusammen, die ihre eigenen Mapper lesen; von ihm nutzt sie nur die Verbindung.
    /// </summary>
    public class BestellBriefMapper : DatenMapper<BestellBrief>, IBestellBriefMapper
    {
    }
}
