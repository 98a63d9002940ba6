/*
 * Changes one article's storage location from alterLagerplatz to neuerLagerplatz, keyed by keyAgru
 * and keyAaus.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
	public interface ILagerplatzaenderungDurchfuehrer
	{
		FehlerObjekt Aktualisiere(ServerParameter serverParameter, int keyAgru, byte keyAaus,
			string alterLagerplatz, string neuerLagerplatz);
	}
}
