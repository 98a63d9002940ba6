using System.ServiceModel;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    [ServiceContract]
    public interface IArtikelKennzahlenErmittler
    {
        /// <summary>Traegt die im Kontext "Kennzahlen" sichtbaren Kennzahlen in artikel.Kennzahlen ein.</summary>
        [OperationContract]
        void TrageWerteEin(ServerParameter serverParameter, Artikeldaten artikel);

        [OperationContract]
        ArtikeldatenKennzahlen ErmittleFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus);
    }
}
