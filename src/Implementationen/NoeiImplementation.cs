/*
 * Service for Noei records that inherits all behaviour from ImplementationenBasis. The
 * constructors only choose the mapper, NoeiMapper by default, and optionally a session factory.
 */
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
	public class NoeiImplementation : ImplementationenBasis<Noei, INoeiMapper>, INoeiService
	{
		#region Konstruktor

		#region Öffentliche Konstruktoren

		public NoeiImplementation()
			: base(new NoeiMapper())
		{
		}

		public NoeiImplementation(INoeiMapper mapper)
			: base(mapper)
		{
		}

		public NoeiImplementation(INoeiMapper mapper, IDbSessionFactory sessionFactory)
			: base(mapper, sessionFactory)
		{
		}

		#endregion

		#endregion
	}
}
