using System.ServiceModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    /// <summary>Festsortimente (Kopf afsk, Groessen afsg) einer Ausfuehrung, in einer Transaktion des Aufrufers gespeichert.</summary>
    [ServiceContract]
    public interface IArtikelSortimentService
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        [OperationContract]
        FehlerObjekt SpeichereArtikelSortimentInBestehenderTransaktion(ServerParameter parameter, ArtikelSortiment artikelSortiment);
    }
}
