/*
 * Has one operation, LadeVerzeichnisHoch, which takes server parameters and a directory string and
 * returns nothing.
 */
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Basis.Backend.Interfaces
{
    public interface ISchaufensterArtikelVerzeichnisHochlader
    {
        void LadeVerzeichnisHoch(ServerParameter serverParameter, string verzeichnis);
    }
}
