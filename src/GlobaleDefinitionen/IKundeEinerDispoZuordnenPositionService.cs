/*
 * WCF service contract; every operation takes the caller's ServerParameter, the load operations
 * identify the article by the key pair keyAgru and keyAaus, and the two write operations return
 * their outcome in an Ergebnis.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Offene Dispos eines Artikels Kunden zuordnen.</summary>
    [ServiceContract]
    public interface IKundeEinerDispoZuordnenPositionService
    {
        [OperationContract]
        ObservableCollection<KundeEinerDispoZuordnenPosition> LadeOffeneDisposOhneKundenzuordnung(ServerParameter serverParameter, int keyAgru, byte keyAaus);

        [OperationContract]
        ObservableCollection<KundeEinerDispoZuordnenPosition> LadeOffeneDisposMitKundenzuordnung(ServerParameter serverParameter, int keyAgru, byte keyAaus);

        [OperationContract]
        Ergebnis UebernehmeZuordnungen(ServerParameter serverParameter, KundeEinerDispoZuordnenUebergabeParameter uebergabeParameter);

        /// <summary>
        /// menge is nullable, so a caller can leave the quantity unset; the result carries a list
        /// of Diku rows.
        /// </summary>
        [OperationContract]
        Ergebnis<IList<Diku>> UebernehmeSpeicherePositionenKunde(ServerParameter serverParameter, IList<KundeEinerDispoZuordnenPosition> positionen, KundSuche kunde, int? menge, string bemerkung, bool bucheAusBeleguebersicht);

        /// <summary>
        /// Returns OffeneDispos for the same key pair, the type
        /// IOffeneDisposService.HoleOffeneDispos also returns, rather than
        /// KundeEinerDispoZuordnenPosition rows.
        /// </summary>
        [OperationContract]
        ObservableCollection<OffeneDispos> LadeOffeneDispos(ServerParameter serverParameter, int keyAgru, byte keyAaus);
    }
}
