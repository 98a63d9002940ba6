using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Mapper des zusammengesetzten Festsortiments. Es hat keine eigene Tabelle: ArtikelSortimentImplementation nutzt von ihm nur
    /// die Verbindung (InitialisiereMapper) und speichert Kopf und Groessen ueber AfskImplementation und AfsgImplementation.
    /// </summary>
    public class ArtikelSortimentMapper : DatenMapper<ArtikelSortiment>, IArtikelSortimentMapper
    {
    }
}
