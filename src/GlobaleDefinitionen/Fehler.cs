using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    [DataContract]
    public class Fehler
    {
        [DataMember] public string Fehlermeldung { get; set; }
        [DataMember] public string Details { get; set; }
        [DataMember] public FehlerNummer Nummer { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Details) ? Fehlermeldung : Fehlermeldung + " " + Details;
        }
    }
}
