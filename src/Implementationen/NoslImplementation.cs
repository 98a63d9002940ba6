/*
 * Nosl data service with no members of its own; its behaviour comes from ImplementationenBasis,
 * and the parameterless constructor takes its mapper from DatenMapperFabrik.
 */
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
	public class NoslImplementation : ImplementationenBasis<Nosl,INoslMapper>, INoslService
	{
		public NoslImplementation():
			base(DatenMapperFabrik.Erzeuge<INoslMapper>())
		{
		}

		public NoslImplementation(INoslMapper mapper):
			base(mapper)
		{
		}

		public NoslImplementation(INoslMapper mapper, IDbSessionFactory sessionFactory) : 
			base(mapper,sessionFactory)
		{       
		}
	}
}
