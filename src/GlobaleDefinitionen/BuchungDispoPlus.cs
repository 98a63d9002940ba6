/*
 * Describes a Dispo-plus booking of one article version under order Bestellnummer and running
 * number LfdNr, with delivery date, currency, catalogue number, Warengruppe, KeyVert, purchase
 * conditions, print flags and the positions per branch and size.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    [DataContract]
    public class BuchungDispoPlus : IBuchungDispoPlus
    {
        public BuchungDispoPlus()
        {
            // Data contract deserialization skips constructors, so only locally built instances
            // are sure to start with an empty list.
            Positionen = new List<BuchungDispoPlusPosition>();
        }

        [DataMember] public ServerParameter Parameter { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int Bestellnummer { get; set; }
        [DataMember] public short LfdNr { get; set; }
        [DataMember] public DateTime Liefertermin { get; set; }
        [DataMember] public string Waehrung { get; set; }
        [DataMember] public string Katalognummer { get; set; }
        [DataMember] public string Warengruppe { get; set; }
        [DataMember] public int KeyVert { get; set; }
        [DataMember] public bool DruckeKarteiKarte { get; set; }
        [DataMember] public bool DruckeLieferschein { get; set; }
        [DataMember] public bool DruckeEtikett { get; set; }
        [DataMember] public ErweiterteRabattParameter Einkaufskonditionen { get; set; }
        [DataMember] public IList<BuchungDispoPlusPosition> Positionen { get; set; }
    }
}
