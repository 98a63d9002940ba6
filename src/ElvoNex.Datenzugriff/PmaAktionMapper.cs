using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Der Mapper, mit dem PmaAktionImplementation auf ihrer Basis steht. Eine Aktion ist keine Tabelle: Kopf und Positionen
    /// lesen und schreiben PmakMapper und PmapMapper.
    /// </summary>
    public class PmaAktionMapper : DatenMapper<PmaAktion>, IPmaAktionMapper
    {
    }
}
