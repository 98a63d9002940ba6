/*
 * Season service on top of the generic implementation, adding lookups by season number, for
 * standard goods and for new entries.
 */
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface ISaisImplementation : IImplementation<Sais>
    {
        ObservableCollection<Sais> ErmittleAktuelleListeFuer(ServerParameter parameter, byte saisonnummer);

        Sais ErmittleSaisonStandardware(ServerParameter parameter);

        Sais ErmittleSaisonBeiNeuanlage(ServerParameter parameter);
    }
}
