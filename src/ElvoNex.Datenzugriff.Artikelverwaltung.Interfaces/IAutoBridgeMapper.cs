using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung.Interfaces
{
    /// <summary>
    /// Mapper of Standardbridge file evaluations; it adds recomputing the brik counts from the brie
    /// rows.
    /// </summary>
    public interface IAutoBridgeMapper : IDatenMapper<AutoBridge>
    {
        /// <summary>Berechnet die Auswertung der Zeilen (brie) der Datei neu, schreibt sie in brik und gibt den Eintrag zurueck.</summary>
        Brik AktualisiereBrik(ServerParameter serverParameter, int keyBrik);
    }
}
