using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
	/// <summary>
	/// Erstellt eine Artikelgruppe aus einem importierten Artikel.
	/// </summary>
	public interface IAgruAusBrieErsteller
	{
		Agru Erstelle(ServerParameter serverParameter, byte keyGebe, byte jzkz, short keyMwkz, Brie brie);

		/// <summary>
		/// Lets Erstelle run on a separate data access.
		/// </summary>
		void InitialisiereImplementation(IDbZugriff dbZugriff);
	}
}
