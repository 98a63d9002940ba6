using System.ServiceModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Ein neuer Artikel und seine Standardwerte. Die Implementation traegt [OperationBehavior], darum nennt der Vertrag
    /// seine Operationen selbst.
    /// </summary>
    [ServiceContract]
    public interface IArtikeldatenStandardwerteService
    {
        void Initialisiere(IDbZugriff dbZugriff);

        [OperationContract]
        Artikeldaten ErzeugeArtikel(ServerParameter serverParameter);

        [OperationContract]
        Artikeldaten ErzeugeArtikelMitStandardwerten(ServerParameter serverParameter, bool lfdnrZuruecksetzen);

        [OperationContract]
        Artikeldaten SetzeStandardwerte(ServerParameter serverParameter, Artikeldaten artikeldaten, bool artikelWirdGespeichert);
    }
}
