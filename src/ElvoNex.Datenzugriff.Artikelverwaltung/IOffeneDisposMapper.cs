/*
 * Mapper contract for the remaining quantities of open orders, read either per article variant or
 * per supplier.
 */
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    public interface IOffeneDisposMapper : IDatenMapper<OffeneDispos>
    {
        ObservableCollection<OffeneDispos> HoleOffeneDispos(ServerParameter serverParameter, int keyAgru, byte keyAaus);
        ObservableCollection<OffeneDispos> HoleOffeneDisposVonLieferant(ServerParameter serverParameter, int keyLief);
    }
}
