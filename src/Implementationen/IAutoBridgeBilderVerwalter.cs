using System.Linq;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAutoBridgeBilderVerwalter
    {
        /// <summary>
        /// Works on one Brie group keyed by int and returns the image name as a string.
        /// </summary>
        string ErstelleBildNameUndKopiereBild(ServerParameter serverParameter, IGrouping<int, Brie> brieGruppe, int agruMatchcode);
    }
}
