using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using GlobaleDefinitionen.Artikelverwaltung;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Festsortiment einer Ausfuehrung: der Kopf (afsk) und seine Groessen mit Mengen (afsg).</summary>
    [DataContract]
    public class ArtikelSortiment : AbbildungBasis
    {
        public ArtikelSortiment()
        {
            Positionen = new ObservableCollection<Afsg>();
        }

        [DataMember] public Afsk Kopf { get; set; }
        [DataMember] public ObservableCollection<Afsg> Positionen { get; set; }
    }
}
