/*
 * Adds a read of the open dispos that have no customer assigned, for one keyAgru/keyAaus pair.
 */
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IKundeEinerDispoZuordnenMapper : IDatenMapper<KundeEinerDispoZuordnenPosition>
    {
        ObservableCollection<KundeEinerDispoZuordnenPosition> HoleOffeneDisposOhneKundenzuordnung(ServerParameter serverParameter, int keyAgru, byte keyAaus);
    }
}
