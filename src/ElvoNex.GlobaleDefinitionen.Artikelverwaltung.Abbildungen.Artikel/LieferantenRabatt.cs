using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel
{
    /// <summary>Die aktiven freien Rabatte eines Lieferanten und ihr Gesamtrabatt in Prozent.</summary>
    [DataContract]
    public class LieferantenRabatt
    {
        [DataMember] public ObservableCollection<Rabf> RabattListe { get; set; }
        /// <summary>
        /// This is stored, not computed, so it does not follow later changes to RabattListe.
        /// </summary>
        [DataMember] public decimal GesamtRabatt { get; set; }
    }
}
