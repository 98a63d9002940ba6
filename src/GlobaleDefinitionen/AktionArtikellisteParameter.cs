using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Wofuer die Aktions-Artikelliste erstellt wird: die Aktion, die Sortierung (fuer den Report der ORDER-BY-Text, den
    /// PmaSortierungStringErzeuger aus den Nummern der Sortierfelder macht) und das Format der Artikelnummer.
    /// </summary>
    [DataContract]
    public class AktionArtikellisteParameter
    {
        [DataMember] public int KeyPmak { get; set; }
        [DataMember] public string Sortierung { get; set; }
        [DataMember] public string ArtikelFormatString { get; set; }
    }
}
