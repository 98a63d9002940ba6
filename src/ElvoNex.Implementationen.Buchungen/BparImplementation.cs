/*
 * Reads order-position key figures for one article group and execution through the base mapper,
 * and returns an empty result when the mapper fails.
 */
using System;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Bestellpositionen (bpar); fuer die Kennzahlen der naechste Liefertermin und die naechste Verteilung einer Ausfuehrung.</summary>
    public class BparImplementation : ImplementationenBasis<Bpar, IBparMapper>, IBparService, IImplementation<Bpar>
    {
        public BparImplementation() : base(new BparMapper())
        {
        }

        public BparImplementation(IBparMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public KennzahlenWerteBpar HoleKennzahlenWerte(ServerParameter serverParameter, int keyAgru, short keyAaus)
        {
            try
            {
                return Mapper.HoleKennzahlenWerte(serverParameter, keyAgru, keyAaus);
            }
            catch (Exception ex)
            {
                // The exception is logged and an empty KennzahlenWerteBpar is returned, so the
                // caller cannot tell a failure from missing values.
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                return new KennzahlenWerteBpar();
            }
        }
    }
}
