using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    /// <summary>Speichert die Rabattkalkulation eines Artikels (prak) und gibt ihren neuen Schluessel in EingefuegterSchluessel zurueck.</summary>
    public interface IAvwRabattSpeicherer
    {
        /// <summary>
        /// Saves the discount rows for the article group key keyAgru and returns any errors.
        /// </summary>
        FehlerObjekt Speichere(ServerParameter parameter, int keyAgru, IList<RabattKalkulationPosition> rabatte);
        /// <summary>
        /// Same as Speichere, but runs inside the caller's open database access instead of its own
        /// transaction.
        /// </summary>
        FehlerObjekt SpeichereInBestehenderTransaktion(ServerParameter parameter, int keyAgru, IList<RabattKalkulationPosition> rabatte, IDbZugriff dbZugriff);
    }
}
