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

        /// <summary>Die Nummer des Marktplatzes einer Marktplatz-Spalte (aein_key_aein "mapl_{nummer}").</summary>
        public int ErmittleMarkplatzNummer()
        {
            // Example: "mapl_12" gives 12. Everything after "mapl_" must be digits apart from
            // surrounding spaces, otherwise int.Parse throws. A null key throws too.
            return int.Parse(aein_key_aein.Substring(aein_key_aein.IndexOf("mapl_", System.StringComparison.Ordinal) + 5).Trim());
        }

        /// <summary>
        /// The key is aein_key_aein, so two settings for the same field share a key.
        /// </summary>
        public override string Key
        {
            get { return aein_key_aein; }
        }
    }
}
