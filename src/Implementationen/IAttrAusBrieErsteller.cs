/*
 * Builds one Attr from one Brie under a ServerParameter.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
	public interface IAttrAusBrieErsteller
	{
		Attr Erstelle(ServerParameter serverParameter, Brie brie);
	}
}
