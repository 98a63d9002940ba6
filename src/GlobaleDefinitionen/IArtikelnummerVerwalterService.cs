/*
 * WCF contract that derives article number data from an Artikel, either as an
 * ArtikelnummerInformation or as just the number string.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IArtikelnummerVerwalterService
    {
        [OperationContract]
        ArtikelnummerInformation ErmittleArtikelnummerInformationenAus(ServerParameter parameter, Artikel artikel);

        [OperationContract]
        string ErmittleArtikelnummerAus(ServerParameter parameter, Artikel artikel, bool lfdNrBeiArtikelnrAenderungZuruecksetzen);
    }
}
