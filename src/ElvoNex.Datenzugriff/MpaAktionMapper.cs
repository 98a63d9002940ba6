using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Der Mapper, mit dem MpaAktionImplementation auf ihrer Basis steht. Eine Aktion ist keine Tabelle: Kopf und Positionen
    /// lesen und schreiben MpakMapper und MpapMapper.
    /// </summary>
    public class MpaAktionMapper : DatenMapper<MarktplatzPreiseAktion>, IMpaAktionMapper
    {
    }
}
