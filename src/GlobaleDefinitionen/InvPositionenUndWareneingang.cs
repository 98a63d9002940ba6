/*
 * Pairs the invoice positions with their goods receipts in one data contract.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Positionen einer Rechnung und die Wareneingaenge, die ihnen zugeordnet sind oder werden.</summary>
    [DataContract]
    public class InvPositionenUndWareneingang
    {
        /// <summary>
        /// Both collections start empty so that local callers can add to them at once.
        /// DataContractSerializer does not run constructors, so a deserialised instance gets its
        /// lists only from the wire.
        /// </summary>
        public InvPositionenUndWareneingang()
        {
            Rechnungspositionen = new ObservableCollection<InvRechnungsposition>();
            Wareneingang = new ObservableCollection<InvWareneingang>();
        }

        [DataMember] public ObservableCollection<InvRechnungsposition> Rechnungspositionen { get; set; }
        [DataMember] public ObservableCollection<InvWareneingang> Wareneingang { get; set; }
    }
}
