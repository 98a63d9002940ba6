/*
 * Looks up a return receipt header for a supplier key and address type through the mapper. Any
 * exception is logged with the user id, or with an empty one when no server parameter is given,
 * and then rethrown.
 */
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using System;

namespace Implementationen
{
	public class RetourenBelegkopfImplementation : ImplementationenBasis<RetourenBelegkopf, IRetourenBelegkopfMapper>, IRetourenBelegkopfService
	{
		#region Constructors

		public RetourenBelegkopfImplementation()
			: this(new RetourenBelegkopfMapper())
		{
		}

		public RetourenBelegkopfImplementation(IRetourenBelegkopfMapper mapper)
			: base(mapper)
		{
		}

		public RetourenBelegkopfImplementation(IRetourenBelegkopfMapper mapper, IDbSessionFactory sessionFactory)
			: base(mapper, sessionFactory)
		{
		}

		#endregion Constructors

		#region IRetourenBelegkopfService-Members

		public RetourenBelegkopf HoleLieferantenNachAnschriftart(ServerParameter serverParameter, int keyLief, short anschriftart)
		{
			try
			{
				return Mapper.HoleLieferantenNachAnschriftart(serverParameter, keyLief, anschriftart);
			}
			catch (Exception e)
			{
				LogSchreiber.SchreibeException(e, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
				// A bare throw keeps the original stack trace for the caller.
				throw;
			}
		}

		#endregion IRetourenBelegkopfService-Members
	}
}
