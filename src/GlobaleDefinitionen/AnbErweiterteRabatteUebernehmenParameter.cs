using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Einkaufskonditionen (akek), die in der ANB fuer die ausgewaehlten Positionen uebernommen werden; auf Wunsch auch in die Artikelpreise.</summary>
    [DataContract]
    public class AnbErweiterteRabatteUebernehmenParameter : ErweiterteRabattParameter
    {
        [DataMember] public IList<AnbPosition> AnbPositionen { get; set; }
        [DataMember] public bool RabatteInArtikelpreise { get; set; }
        [DataMember] public AnbPositionSuchParameter AnbPositionSuchParameter { get; set; }
    }
}
