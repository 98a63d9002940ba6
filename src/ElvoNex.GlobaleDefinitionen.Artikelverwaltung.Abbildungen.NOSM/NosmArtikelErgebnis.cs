using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.NOSM
{
    /// <summary>Die Bestellvorschläge der NOS-Nachbestellung als JSON und die Spalteneinstellungen der Liste.</summary>
    [DataContract]
    public class NosmArtikelErgebnis
    {
        [DataMember] public ObservableCollection<Ferg> ListeFerg { get; set; }
        /// <summary>
        /// The proposals arrive already serialized as JSON, and ListeFerg holds the column
        /// settings.
        /// </summary>
        [DataMember] public string JsonListenElemente { get; set; }
    }
}
