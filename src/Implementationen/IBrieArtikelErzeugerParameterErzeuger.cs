/*
 * Builds a BrieArtikelErzeugerParameter from a Brie group keyed by int, for one keyAgru, using the
 * given values finder.
 */
using System.Linq;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IBrieArtikelErzeugerParameterErzeuger
    {
        BrieArtikelErzeugerParameter Erzeuge(ServerParameter serverParameter, IGrouping<int, Brie> brieGruppe, int keyAgru,
            IAutoBridgeArtikelAnlageWerteErmittler autoBridgeArtikelAnlageWerteErmittler);
    }
}
