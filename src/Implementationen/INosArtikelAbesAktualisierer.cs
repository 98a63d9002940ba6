/*
 * Declares transfer of quantities for one ArtikelNosInfo into Abes, with database access handed
 * over via InitialisiereImplementation.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface INosArtikelAbesAktualisierer
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);
        FehlerObjekt UebertrageMengenInDieAbes(ServerParameter serverParameter, ArtikelNosInfo artikelNosInfo);
    }
}
