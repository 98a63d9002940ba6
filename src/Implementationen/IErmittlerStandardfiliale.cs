/*
 * Returns the Fili used as the default for documents.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
	public interface IErmittlerStandardfiliale
	{
		Fili HoleStandardfilialeFuerBelege(ServerParameter parameter);
	}
}
