/*
 * Maps a row of table epap, an access point with its address and credentials.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Access Point der elektronischen Preisetiketten (SmartESL) einer Filiale (Tabelle epap): Adresse und Zugangsdaten.</summary>
    [DataContract]
    public class Epap : AbbildungBasis
    {
        [DataMember] public int epap_key_epap { get; set; }
        [DataMember] public int epap_key_fili { get; set; }
        [DataMember] public string epap_adresse { get; set; }
        [DataMember] public string epap_benutzer { get; set; }
        [DataMember] public string epap_passwort { get; set; }

        public override string Key
        {
            // The integer key as text, for the string-based Key of AbbildungBasis.
            get { return epap_key_epap.ToString(); }
        }

        public override string Bezeichnung
        {
            // The address serves as the display name.
            get { return epap_adresse; }
        }
    }
}
