using GlobaleDefinitionen;

namespace Implementationen
{
	/// <summary>
	/// Erstellt eine Artikelausprägung aus einem importierten Artikel.
	/// </summary>
	public interface IAausAusBrieErsteller
	{
		/// <summary>
		/// Builds one Aaus from a Brie row and the given image name.
		/// </summary>
		Aaus Erstelle(ServerParameter serverParameter, string bildname, Brie brie);
	}
}
