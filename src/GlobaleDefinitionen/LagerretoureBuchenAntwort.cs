using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die gespeicherten oder gebuchten Retourenpositionen oder die Fehler.</summary>
    [DataContract]
    public class LagerretoureBuchenAntwort
    {
        [DataMember] public FehlerObjekt Fehler { get; set; }
        [DataMember] public ObservableCollection<RetourePosition> Positionen { get; set; }
    }
}
