/*
 * Prepares label sizes for saving in two steps. PruefeUndBereinigeGroessen checks a collection
 * against its properties list and returns a collection. ErstelleEtgrListeFuerSpeicherung merges a
 * database list with a customer list into the Etgr list to store.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GlobaleDefinitionen;

using ViewModels.SL.Artikelverwaltung;

namespace Implementationen
{
    public interface IEtikettengroessenSpeicherVorbereiter
    {
        ObservableCollection<Etikettengroessen> PruefeUndBereinigeGroessen(
            ServerParameter serverParameter, IList<EtikettengroessenEigenschaften> listeEtikettengroessenEigenschaften,
            ObservableCollection<Etikettengroessen> listeEtikettengroessen);

        /// <summary>
        /// ggUeberschreiben and ueberschreiben are two separate overwrite switches, and kategorie
        /// together with etikettBezeichnung labels the result.
        /// </summary>
        IList<Etgr> ErstelleEtgrListeFuerSpeicherung(ServerParameter serverParameter, string kategorie,
            bool ggUeberschreiben, bool ueberschreiben,
            string etikettBezeichnung, IList<Etgr> listeDb, IList<Etikettengroessen> listeKunde);
    }
}
