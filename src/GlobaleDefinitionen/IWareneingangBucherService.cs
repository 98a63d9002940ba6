using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Bucht den Wareneingang eines Artikels (mit Dispo-Minus der Restdispos und auf Wunsch der Erstverteilung).</summary>
    [ServiceContract]
    public interface IWareneingangBucherService
    {
        [OperationContract]
        FehlerObjekt Buche(ServerParameter serverParameter, WareneingangBuchungsParameter parameter, bool lfdNrBeiArtikelnrAenderungZuruecksetzen);
    }
}
