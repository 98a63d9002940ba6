/*
 * Adds a read of label sizes for one keyAgru/keyAaus pair; Etikettengroessen comes from
 * ViewModels.SL.Artikelverwaltung.
 */
using System.Collections.ObjectModel;
using GlobaleDefinitionen;
using ViewModels.SL.Artikelverwaltung;

namespace ElvoNex.Datenzugriff
{
    public interface IEtikettengroessenMapper : IDatenMapper<Etikettengroessen>
    {
        ObservableCollection<Etikettengroessen> HoleEtikettengroessen(ServerParameter serverParameter, int keyAgru, byte keyAaus);
    }
}
