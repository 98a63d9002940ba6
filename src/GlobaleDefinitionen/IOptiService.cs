/*
 * Reads and writes options by number over WCF: typed reads as string, bool or int, each also with
 * a defaultWert variant, plus reads by key list, filtered reads and saving.
 * InitialisiereImplementation carries no [OperationContract], so it is not exposed over WCF and
 * only hands an in-process implementation its IDbZugriff.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IOptiService
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        [OperationContract]
        string HoleStringWert(ServerParameter serverParameter, int optionsNr);

        [OperationContract]
        string HoleStringWertMitDefault(ServerParameter serverParameter, int optionsNr, string defaultWert);

        [OperationContract]
        bool HoleBoolWert(ServerParameter serverParameter, int optionsNr);

        [OperationContract]
        bool HoleBoolWertMitDefault(ServerParameter serverParameter, int optionsNr, bool defaultWert);

        [OperationContract]
        int HoleIntWert(ServerParameter serverParameter, int optionsNr);

        /// <summary>
        /// Overloaded HoleIntWert needs its own WCF operation name; this variant takes an Optionen
        /// value instead of a number.
        /// </summary>
        [OperationContract(Name = "HoleIntWertFuerOption")]
        int HoleIntWert(ServerParameter serverParameter, Optionen option);

        /// <summary>Schreibt den Wert der Option fuer den Benutzer des Aufrufs (neu oder ueber den vorhandenen).</summary>
        [OperationContract]
        FehlerObjekt SpeichereNeueOption(ServerParameter parameter, Opti option);

        [OperationContract]
        int HoleIntWertMitDefault(ServerParameter serverParameter, int optionsNr, int defaultWert);

        /// <summary>Je Option aus optionsKeyListe ("318,543") der Wert des Benutzers, sonst der fuer alle; Optionen ohne Wert fehlen.</summary>
        [OperationContract]
        IList<Opti> HoleOptionenMitKeyListeFuer(ServerParameter serverParameter, string optionsKeyListe);

        /// <summary>
        /// The contract does not derive from IImplementation, so these members are declared
        /// plainly, without new.
        /// </summary>
        [OperationContract]
        ObservableCollection<Opti> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        FehlerObjekt Speichere(ServerParameter parameter, Opti element);
    }
}
