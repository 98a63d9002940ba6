using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Beschreibt und Lädt Einstellungen die für Fedas-Ermittlung und Fedas-Validierung benötigt werden.
    /// </summary>
    public interface IFedasEinstellungenLader
    {
        /// <summary>
        /// Supplies the data access used by Lade; IstFedas and IstFedasGueltig answer from the
        /// settings Lade loads, so Lade has to run before they are queried.
        /// </summary>
        void InitialiesreDbZugriff(IDbZugriff dbZugriff);

        /// <summary>
        /// Gibt an, ob die Standardbridge mit einer zusätzlichen FedasPrüfung gebucht werden soll.
        /// </summary>
        bool IstFedas { get; }

        /// <summary>
        /// Lädt die Fedas-Einstellungen und setzt sie öffentlich.
        /// </summary>
        /// <param name="serverParameter">Serverparameter.</param>
        FehlerObjekt Lade(ServerParameter serverParameter);

        /// <summary>
        /// Gibt zurück, ob der übergebene Fedasname in den Einstellungen geführt ist.
        /// </summary>
        /// <param name="fedas">Zu prüfender Fedasname.</param>
        /// <returns>True wenn geführt, sonst false.</returns>
        bool IstFedasGueltig(string fedas);
    }
}
