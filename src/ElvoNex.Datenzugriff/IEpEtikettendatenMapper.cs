/*
 * Adds three reads of label data: by keyFili, by keyAgru, and by EAN together with keyFili.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IEpEtikettendatenMapper : IDatenMapper<EpEtikettendaten>
    {
        IList<EpEtikettendaten> HoleEtikettendatenFuer(ServerParameter serverParameter, int keyFili);
        IList<EpEtikettendaten> HoleEtikettendatenFuerArtikel(ServerParameter serverParameter, int keyAgru);
        IList<EpEtikettendaten> HoleEtikettendatenFuerEanUndFiliale(ServerParameter serverParameter, string ean, int keyFili);
    }
}
