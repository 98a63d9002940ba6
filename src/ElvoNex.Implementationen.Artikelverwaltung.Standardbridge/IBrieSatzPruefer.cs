using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// istFedas switches on the additional Fedas validation. The result is a text, as with
    /// IBriePrueferElemente.Pruefe, where it carries the error text.
    /// </summary>
    public interface IBrieSatzPruefer
    {
        /// <remarks>
        /// Geht die bestimmten felder im <see cref="Brie">BriStammdatenCsvZeile</see> durch
        /// und prüft die Daten auf Korrektheit
        /// </remarks>
        string Pruefe(ServerParameter serverParameter, Brie brie, bool istFedas);

        /// <summary>
        /// Prüft ob de Eigenschaft des Schlüssel hat von eingabedatem
        /// zum dazugehörigen Schlüssel aufgelöst werden kann.
        /// </summary>
        /// <param name="prueferTyp">Der <see cref="StandardbridgePruefer">Prüfertype</see>,
        /// der geprüft werden soll <see cref="StandardbridgePruefer"/>.</param>
        bool HatDieEigenschaftEinenSchluessel(StandardbridgePruefer prueferTyp);
    }
}
