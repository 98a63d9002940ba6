/*
 * Adjusts the price for an Artikel and its open order positions after
 * InitialisiereDispoPreisAktualisierer supplies an IDbZugriff.
 */
using System.Collections.Generic;

using ElvoNex.Datenzugriff;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IDispoPreisAngleicher
    {
        void InitialisiereDispoPreisAktualisierer(IDbZugriff dbZugriff);
        FehlerObjekt PassePreisAnFuer(ServerParameter serverParameter, Artikel artikel, IList<OffeneArtikelAuftragsPosition> offeneAuftragsPositionen);
    }
}
