using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Imports one export file into Brie rows belonging to the Brik identified by keyBrik; failures
    /// come back as a FehlerObjekt.
    /// </summary>
    public interface IBriDateiImportierer
    {
        /// <summary>
        /// Importiert vorhandene Artikelstammdaten in <see cref="Brie"/>
        /// </summary>
        /// <param name="serverParameter">Verbundungs-parameter von Driver, Verbindungsstring &amp; Connection.</param>
        /// <param name="dateiname">Der vollständige Dateiname der zu importierenden Exportdatei</param>
        /// <param name="keyBrik"><see cref="Brik.Key" /> vom zu bearbeitenden <see cref="Brik"/>.</param>
        /// <returns>
        /// <see cref="FehlerObjekt" />
        /// </returns>
        FehlerObjekt Importiere(ServerParameter serverParameter, string dateiname, int keyBrik);
    }
}
