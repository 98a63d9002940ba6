/*
 * Nose data service with no members of its own; its behaviour comes from ImplementationenBasis,
 * and the parameterless constructor takes its mapper from DatenMapperFabrik.
 */
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
	public class NoseImplementation : ImplementationenBasis<Nose,INoseMapper>, INoseService
	{
		public NoseImplementation():
			base(DatenMapperFabrik.Erzeuge<INoseMapper>())
		{
		}

		public NoseImplementation(INoseMapper mapper):
			base(mapper)
		{
		}

		public NoseImplementation(INoseMapper mapper, IDbSessionFactory sessionFactory) : 
			base(mapper,sessionFactory)
		{       
		}
	}
}
