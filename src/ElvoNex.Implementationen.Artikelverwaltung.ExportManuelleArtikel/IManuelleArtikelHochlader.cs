using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.WebService;

namespace ElvoNex.Implementationen.Artikelverwaltung.ExportManuelleArtikel
{
	/// <summary>
	/// Uploads article data only; IManuelleArtikelBildHochlader uploads the images of the same
	/// article list separately.
	/// </summary>
	public interface IManuelleArtikelHochlader
	{
		/// <summary>
		/// Lädt die übergebenen Artikel in den Artikelwebservice hoch.
		/// </summary>
		/// <param name="paramter">Server</param>
		/// <param name="artikelliste">Artikel</param>
		void UpLoad(ServerParameter paramter, IList<ManuellerArtikel> artikelliste);
	}
}
