using System.Collections.Generic;
using System.Runtime.Serialization;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Die Rabatte, die in der ANB fuer die Positionen uebernommen werden: als Lieferantenrabatte, als Rabattverteilung der Dispos und auf Wunsch in die Artikelpreise.</summary>
    [DataContract]
    public class AnbRabattSpeichernParameter
    {
        [DataMember] public ServerParameter Parameter { get; set; }
        [DataMember] public IList<AnbPosition> Positionen { get; set; }
        [DataMember] public IList<Rabf> RabattListe { get; set; }
        /// <summary>
        /// These two flags choose extra targets independently, and both may be set.
        /// </summary>
        [DataMember] public bool LieferantenRabatteSpeichern { get; set; }
        [DataMember] public bool RabattInArtikelpreiseUebernehmen { get; set; }
        [DataMember] public decimal Rabattprozent { get; set; }
    }
}
