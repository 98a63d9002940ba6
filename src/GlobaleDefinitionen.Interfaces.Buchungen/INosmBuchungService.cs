using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Bucht NOSM-Bestellvorschläge als Dispo-plus-Aufträge; das Ergebnis trägt die nicht gebuchten Artikel.</summary>
    [ServiceContract]
    public interface INosmBuchungService
    {
        /// <summary>
        /// The returned list holds the articles that were not booked, not the booked ones.
        /// </summary>
        [OperationContract]
        Ergebnis<IList<NosmArtikel>> BucheNosmArtikelListe(ServerParameter serverParameter, IList<NosmArtikel> listeNosmArtikel, NosmDispoParameter nosmDispoParameter);
    }
}
