using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Die Konditionszuordnungen (akez).</summary>
    public interface IAkezService : IImplementation<Akez>
    {
        /// <summary>
        /// Legt eine neue Zuordnung fuer die Konditionen an (noch nicht gespeicherte Konditionen werden vorher angelegt);
        /// ihr Schluessel steht in EingefuegterSchluessel ("0" bei leerer Liste).
        /// </summary>
        FehlerObjekt ErstelleZuordnungenFuerKonditionen(ServerParameter parameter, IList<Akek> konditionen);
    }
}
