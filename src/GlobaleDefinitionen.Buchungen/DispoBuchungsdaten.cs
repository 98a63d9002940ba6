/*
 * Serializable container that passes plus and minus dispo bookings together with their discount
 * data in one call.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Ein Satz Dispo-Buchungen fuer BucheDispoPlusUndDispoMinusListe: minus zuerst, dann plus, mit seinen Rabatten.</summary>
    [DataContract]
    public class DispoBuchungsdaten
    {
        /// <summary>
        /// Both booking lists start empty, but RabattListe and ErweitertesRabattmodellParameter
        /// stay null unless assigned.
        /// </summary>
        public DispoBuchungsdaten()
        {
            DispoPlusListe = new List<BuchungDispoPlus>();
            DispoMinusListe = new List<BuchungDispoMinus>();
        }

        [DataMember] public IList<BuchungDispoPlus> DispoPlusListe { get; set; }
        [DataMember] public IList<BuchungDispoMinus> DispoMinusListe { get; set; }
        [DataMember] public IList<RabattKalkulationPosition> RabattListe { get; set; }
        [DataMember] public ErweiterteRabattParameter ErweitertesRabattmodellParameter { get; set; }
    }
}
