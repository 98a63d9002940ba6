/*
 * Declares updating label data at three scopes: a whole keyFili, a single keyAgru, or one EAN
 * across given Epap access points; each returns a FehlerObjekt.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace ElvoNex.Implementationen
{
    public interface IEpEtikettendatenAktualisierer
    {
        FehlerObjekt AktualisiereFuer(ServerParameter parameter, int keyFili);
        FehlerObjekt AktualisiereFuerArtikel(ServerParameter parameter, int keyAgru);
        FehlerObjekt AktualisiereFuerEan(ServerParameter serverParameter, string ean, IList<Epap> epAccessPoints);
    }
}
