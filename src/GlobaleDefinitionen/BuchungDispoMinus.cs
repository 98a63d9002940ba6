/*
 * Holds one Dispo-minus booking as a data contract: article version, branch, booking date, the Fs*
 * group, the positions and three print flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    [DataContract]
    public class BuchungDispoMinus : IBuchungDispoMinus
    {
        public BuchungDispoMinus()
        {
            // Data contract deserialization does not run constructors, so a received instance can
            // still hold null here.
            Positionen = new List<BuchungDispoMinusPosition>();
        }

        [DataMember] public ServerParameter Parameter { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public DateTime Buchungsdatum { get; set; }
        [DataMember] public string FsName { get; set; }
        [DataMember] public int FsNummer { get; set; }
        [DataMember] public string FsEan { get; set; }
        [DataMember] public int FsAnzahl { get; set; }
        [DataMember] public IList<BuchungDispoMinusPosition> Positionen { get; set; }
        [DataMember] public bool DruckeKarteiKarte { get; set; }
        [DataMember] public bool DruckeLieferschein { get; set; }
        [DataMember] public bool DruckeEtikett { get; set; }

        public bool HatPositionen()
        {
            // Null and empty both count as no positions, so a deserialized object with no list
            // gives false rather than throwing.
            return Positionen != null && Positionen.Any();
        }
    }
}
