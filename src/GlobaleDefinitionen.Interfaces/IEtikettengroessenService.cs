/*
 * WCF contract for label sizes. Loading and saving are keyed by keyAgru and keyAaus, and both
 * return the size collection wrapped in an Ergebnis. A separate check looks up an entry by
 * category and label name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ViewModels.SL.Artikelverwaltung;

namespace GlobaleDefinitionen.Interfaces
{
    /// <summary>
    /// Die Etikettgroessen US/UK/EU eines Artikels (aetg) und die Etiketten je Kategorie (etgr).
    /// Die Implementation traegt [OperationBehavior]: kein IImplementation&lt;Etikettengroessen&gt;.
    /// </summary>
    [ServiceContract]
    public interface IEtikettengroessenService
    {
        [OperationContract]
        Ergebnis<ObservableCollection<Etikettengroessen>> HoleEtikettengroessen(ServerParameter serverParameter, int keyAgru, byte keyAaus);

        /// <summary>
        /// Saving takes the overwrite flag, the property list and the edited collection, and
        /// returns a collection in an Ergebnis.
        /// </summary>
        [OperationContract]
        Ergebnis<ObservableCollection<Etikettengroessen>> SpeichereEtikettengroessen(ServerParameter serverParameter, int keyAgru, byte keyAaus, bool ggUeberschreiben,
            IList<EtikettengroessenEigenschaften> listeEtikettengroessenEigenschaften, ObservableCollection<Etikettengroessen> listeEtikettengroessen);

        /// <summary>
        /// Returns a plain bool rather than an Ergebnis, so no error details come back with the
        /// answer.
        /// </summary>
        [OperationContract]
        bool PruefeObEtgrEintragExistiert(ServerParameter serverParameter, string kategorie, string etikettBezeichnung);
    }
}
