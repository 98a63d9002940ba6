using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Position einer Auftragsbestaetigung (ANB) mit ihren Groessen. Hier nur die Mitglieder, die be-d und die
    /// mit be-d kommenden anb-b-Dateien brauchen; anb-a/anb-b ergaenzen den Rest.
    /// </summary>
    [DataContract]
    public class AnbPosition : AbbildungBasis
    {
        public AnbPosition()
        {
            Groessen = new List<AnbPositionGroesse>();
        }

        [DataMember] public int BestellNr { get; set; }
        [DataMember] public short LfdNr { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public string Waehrung { get; set; }
        [DataMember] public List<AnbPositionGroesse> Groessen { get; set; }
        [DataMember] public int KeyWkop { get; set; }
        [DataMember] public short KeyWpar { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public int Offen { get; set; }
        [DataMember] public int DesAdvMenge { get; set; }
        [DataMember] public int DesAdvStatus { get; set; }
        [DataMember] public string Lieferscheinnummer { get; set; }
        [DataMember] public DateTime? RechnungsDatum { get; set; }
        [DataMember] public string PositionsId { get; set; }
        [DataMember] public bool KundenbestellungZuGeordnet { get; set; }

        /// <summary>Ob fuer die Position eine Lieferavis (DESADV) vorliegt.</summary>
        public bool HatDesAdv()
        {
            return DesAdvMenge > 0;
        }
        [DataMember] public string Beig { get; set; }
        [DataMember] public bool Ausgewaehlt { get; set; }
    }
}
