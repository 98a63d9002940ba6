/*
 * Service for Wgru records through WgruMapper that passes PruefeWarengruppenhierarchie on to the
 * mapper and returns its FehlerObjekt.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class WgruImplementation : ImplementationenBasis<Wgru, WgruMapper>, IWgruService
    {
        public WgruImplementation() : base(new WgruMapper())
        {
        }

        public WgruImplementation(WgruMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public FehlerObjekt PruefeWarengruppenhierarchie(ServerParameter parameter)
        {
            // The mapper is prepared for these parameters first, before its check runs.
            _ErstelleBenoetigtenMapper(parameter);
            return Mapper.PruefeWarengruppenhierarchie(parameter);
        }
    }
}
