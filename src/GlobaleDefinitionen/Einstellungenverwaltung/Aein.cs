using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Einstellungenverwaltung
{
    /// <summary>Eine Spalteneinstellung (Tabelle aein): Feld aein_key_aein im Kontext aein_kontext, sichtbar oder nicht, an Stelle aein_reihenfolge.</summary>
    [DataContract]
    public class Aein : AbbildungBasis
    {
        [DataMember] public string aein_key_aein { get; set; }
        [DataMember] public string aein_kontext { get; set; }
        [DataMember] public string aein_attribut { get; set; }
        [DataMember] public string aein_spalten { get; set; }
        [DataMember] public int aein_reihenfolge { get; set; }
        [DataMember] public bool aein_istSichtbar { get; set; }

        public override string Key
        {
            get { return aein_key_aein; }
        }
    }
}
