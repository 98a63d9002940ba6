/*
 * Declares a deletion check for a keyAgru, reported as a FehlerObjekt.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelLoeschPruefer
    {
        FehlerObjekt KannGeloeschtWerden(ServerParameter parameter, int keyAgru);
    }
}
