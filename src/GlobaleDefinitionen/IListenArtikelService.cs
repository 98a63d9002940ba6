/*
 * The search returns ListenArtikel for a supplier, model and order number. The loaders take a list
 * of article keys and return ListenArtikel carrying images, manufacturer data or properties.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Artikel eines Lieferanten fuer die Listen, mit Bildern und Eigenschaften.</summary>
    [ServiceContract]
    public interface IListenArtikelService
    {
        [OperationContract]
        IList<ListenArtikel> SucheArtikelFuer(ServerParameter serverParameter, int keyLief, string modell, string bestellnummer);

        [OperationContract]
        IList<ListenArtikel> LadeBilderFuer(ServerParameter serverParameter, List<int> keyAgruListe);

        [OperationContract]
        IList<ListenArtikel> LadeHerstellerdatenFuer(ServerParameter serverParameter, List<int> keyAgruListe);

        [OperationContract]
        IList<ListenArtikel> LadeEingenschaftenFuer(ServerParameter serverParameter, List<int> keyAgruListe);
    }
}
