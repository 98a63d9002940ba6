/*
 * Returns the outcome of a transfer booking: the errors plus the transfer positions as they stand
 * afterwards.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Fehler einer Transferbuchung und die Transferpositionen, wie sie danach stehen.</summary>
    [DataContract]
    public class TransfereingangBuchungsergebnis
    {
        /// <summary>
        /// Starts both members non-null so callers can add errors and positions right away;
        /// DataContractSerializer runs no constructor, so a received instance holds only what was
        /// sent.
        /// </summary>
        public TransfereingangBuchungsergebnis()
        {
            Fehler = new FehlerObjekt();
            TrfsPositionen = new ObservableCollection<TrfsPosition>();
        }

        [DataMember] public FehlerObjekt Fehler { get; set; }
        [DataMember] public ObservableCollection<TrfsPosition> TrfsPositionen { get; set; }
    }
}
