/*
 * WCF contract for article groups that adds, on top of the IImplementation<Agru> operations,
 * checks and allocation of article numbers, delete and activation flags, and single-article
 * lookups. Each of these operations is keyed by keyAgru or an article number.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IAgruService : IImplementation<Agru>
    {
        [OperationContract]
        FehlerObjekt AktualisiereEditdat(ServerParameter parameter, int keyAgru);

        /// <summary>
        /// Returns only a yes/no answer; ErmittleVerwendeteArtikelnummern returns the numbers in
        /// use as a list.
        /// </summary>
        [OperationContract]
        bool IstDieArtikelnummerEindeutig(ServerParameter parameter, string artikelnummer);

        [OperationContract]
        string ErmittleNaechsteFreieArtikelnummer(ServerParameter parameter, string artikelnummer, int startIndex, int laenge);

        /// <summary>
        /// Together with AktiviereFuer it takes only keyAgru and returns a FehlerObjekt.
        /// </summary>
        [OperationContract]
        FehlerObjekt SetzeLoeschkennzeichenFuer(ServerParameter parameter, int keyAgru);

        [OperationContract]
        FehlerObjekt AktiviereFuer(ServerParameter parameter, int keyAgru);

        [OperationContract]
        Agru ErmittleNaechstenArtikelFuer(ServerParameter parameter, int keyAgru);

        [OperationContract]
        Agru HoleArtikelFuer(ServerParameter parameter, int keyAgru);

        [OperationContract]
        System.Collections.Generic.List<string> ErmittleVerwendeteArtikelnummern(ServerParameter parameter);
    }
}
