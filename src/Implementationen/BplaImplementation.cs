/*
 * Service for Bpla records on top of ImplementationenBasis. The parameterless constructor gets its
 * mapper from DatenMapperFabrik. LoescheFuer passes deletion by order number straight to the
 * mapper and returns the mapper's FehlerObjekt.
 */
using ElvoNex.Datenzugriff.Artikelverwaltung;
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

// ReSharper disable once CheckNamespace
namespace Implementationen
{
    public class BplaImplementation : ImplementationenBasis<Bpla, IBplaMapper>, IBplaService
    {
        public BplaImplementation()
            : this(DatenMapperFabrik.Erzeuge<IBplaMapper>())
        {
        }

        public BplaImplementation(IBplaMapper mapper)
            : base(mapper)
        {
        }

        public BplaImplementation(IBplaMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        public FehlerObjekt LoescheFuer(ServerParameter parameter, int bestellNummer)
        {
            return Mapper.LoescheFuer(parameter, bestellNummer);
        }
    }
}
