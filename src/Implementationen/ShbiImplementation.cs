/*
 * Service for Shbi records that inherits all behaviour from ImplementationenBasis. The
 * constructors only choose the mapper, ShbiMapper by default, and optionally a session factory.
 */
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
	public class ShbiImplementation : ImplementationenBasis<Shbi, IShbiMapper>, IShbiService
	{
		#region Konstruktor

		#region Öffentliche Konstruktoren

		public ShbiImplementation()
			: base(new ShbiMapper())
		{
		}

		public ShbiImplementation(IShbiMapper mapper)
			: base(mapper)
		{
		}

		public ShbiImplementation(IShbiMapper mapper, IDbSessionFactory sessionFactory)
			: base(mapper, sessionFactory)
		{
		}

		#endregion

		#endregion
	}
}
