using System;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Die Bestellkoepfe (bkop).</summary>
    public class BkopImplementation : ImplementationenBasis<Bkop, IBkopMapper>, IBkopService
    {
        public BkopImplementation() : base(new BkopMapper())
        {
        }

        public BkopImplementation(IBkopMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public int? HoleKeyLiefDerLetztenBestellungFuer(ServerParameter parameter, int keyAgru)
        {
            try
            {
                return Mapper.HoleKeyLiefDerLetztenBestellungFuer(parameter, keyAgru);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                return null;
            }
        }
    }
}
