using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Prüft <see cref="Brie"/> auf gesetzten Fehlern. Die Implementierung muss
    /// <see cref="IImplementation.InitalisiereImplementation"/> aufgerufen werden.
    /// </summary>
    public interface IBrieSatzPruefenUndErgaenzen
    {
        /// <summary>
        /// Initialisiert die Benötigten Variablen.
        /// </summary>
        /// <param name="serverParameter">Serverparameter.</param>
        FehlerObjekt Initialisiere(ServerParameter serverParameter);

        /// <summary>
        /// Setzt <see cref="Brie.FehlerTextLang"/> korrekt.
        /// </summary>
        /// <param name="serverParameter">Serverparameter.</param>
        /// <param name="brie">Brie, die den prüf-schritten unterstellt wird.</param>
        void Bearbeite(ServerParameter serverParameter, Brie brie);

        /// <summary>
        /// <see cref="IImplementation.InitalisiereImplementation"/>.
        /// </summary>
        /// <param name="dbZugriff">Datenbankzugriff.</param>
        void InitialisiereImplementation(IDbZugriff dbZugriff);
    }
}
