/*
 * Service for Shag records that inherits all behaviour from ImplementationenBasis. The
 * constructors only choose the mapper, ShagMapper by default, and optionally a session factory.
 */
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
	public class ShagImplementation : ImplementationenBasis<Shag, IShagMapper>, IShagService
	{
		#region Konstruktor

		#region Öffentliche Konstruktoren

		public ShagImplementation()
			: base(new ShagMapper())
		{
		}

		public ShagImplementation(IShagMapper mapper)
			: base(mapper)
		{
		}

		public ShagImplementation(IShagMapper mapper, IDbSessionFactory sessionFactory)
			: base(mapper, sessionFactory)
		{
		}

		#endregion

		#endregion
	}
}
