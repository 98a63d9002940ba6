/*
 * Ep caller contract that updates a list of EpEtikettendaten through a given Epap, returning a
 * FehlerObjekt.
 */
using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen
{
    public interface IEpArtikelAktualisierer : IEpAufruferBasis
    {
        FehlerObjekt Aktualisiere(ServerParameter serverParameter, IList<EpEtikettendaten> artikel, Epap epap);
    }
}
