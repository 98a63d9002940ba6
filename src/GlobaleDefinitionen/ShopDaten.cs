using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Onlineshop-Daten eines Artikels: sein Text (shag) und seine Bilder (shbi).</summary>
    [DataContract]
    public class ShopDaten
    {
        [DataMember] public Shag Artikel { get; set; }
        [DataMember] public ObservableCollection<Shbi> Bilder { get; set; }
    }
}
