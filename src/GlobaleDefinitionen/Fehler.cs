/*
 * Holds one error message with optional details, a number and the affected keys, as a single entry
 * of a FehlerObjekt.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    [DataContract]
    public class Fehler
    {
        [DataMember] public string Fehlermeldung { get; set; }
        [DataMember] public string Details { get; set; }
        [DataMember] public FehlerNummer Nummer { get; set; }
        [DataMember] public string Anzeigetext { get; set; }
        /// <summary>Die Schluessel der Datensaetze, die der Fehler betrifft.</summary>
        [DataMember] public string Schluessel { get; set; }
        /// <summary>
        /// An alias for Nummer without DataMember, so the number is serialized only once.
        /// </summary>
        public FehlerNummer Fehlernummer { get { return Nummer; } set { Nummer = value; } }

        public override string ToString()
        {
            // With details, message and details are joined by one space, for example "Speichern
            // fehlgeschlagen Zeile 3".
            return string.IsNullOrEmpty(Details) ? Fehlermeldung : Fehlermeldung + " " + Details;
        }
    }
}
