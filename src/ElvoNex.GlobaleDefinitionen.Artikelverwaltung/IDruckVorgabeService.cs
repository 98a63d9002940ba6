using System.Collections.Generic;
using System.ServiceModel;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Die Druckvorgaben (Karteikarte, Lieferschein, Etikett) je Buchungsvorgang aus den Optionen 2201 bis 2228.</summary>
    [ServiceContract]
    public interface IDruckVorgabeService
    {
        /// <summary>
        /// One DruckVorgabe per booking process, since dictionary keys are unique.
        /// </summary>
        [OperationContract]
        Dictionary<BuchungsVorgaenge, DruckVorgabe> Lade(ServerParameter parameter);
    }
}
