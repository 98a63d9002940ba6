using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Ordnet ein Preisetikett einem Artikelbarcode in einer Filiale zu.</summary>
    [ServiceContract]
    public interface IEpZuordnungService
    {
        [OperationContract]
        FehlerObjekt OrdneZu(ServerParameter serverParameter, string ean, string etikettenId, int keyFili);
    }
}
