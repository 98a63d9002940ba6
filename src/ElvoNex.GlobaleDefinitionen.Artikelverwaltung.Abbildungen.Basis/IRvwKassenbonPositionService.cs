/*
 * WCF service contract with one operation: for the server parameters and a selected Kassenbon
 * position of a customer return, it returns one RvwKassenbonPosition.
 */
using System.ServiceModel;
using ElvoNex.GlobaleDefinitionen.Kundenbestellung;
using ElvoNex.GlobaleDefinitionen.Kundenbestellung.Backend;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Basis
{
    [ServiceContract]
    public interface IRvwKassenbonPositionService
    {
        [OperationContract]
        RvwKassenbonPosition HoleFuer(ServerParameter serverParameter, RvwAusgewaehlteKassenbonPosition suchParameter);
    }
}
