using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Filiale zur Auswahl auf den IPOS-Handhelds (Anmeldung, Etikettenzuordnung): Schluessel, Nummer, Kurzname.</summary>
    [DataContract]
    public class LogFiliale : AbbildungBasis
    {
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public decimal Filiale { get; set; }
        [DataMember] public string Kurzbezeichnung { get; set; }
    }
}
