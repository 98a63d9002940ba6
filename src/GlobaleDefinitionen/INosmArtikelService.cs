using System.ServiceModel;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.NOSM;

namespace GlobaleDefinitionen
{
    /// <summary>Die Bestellvorschläge der NOS-Nachbestellung (Min/Max aus abes, VPE-gerundet) nach Filter.</summary>
    [ServiceContract]
    public interface INosmArtikelService
    {
        [OperationContract]
        Ergebnis<NosmArtikelErgebnis> LadeBestellvorgaenge(ServerParameter serverParameter, NosmFilterParameter filterParameter);
    }
}
