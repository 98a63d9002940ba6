using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.WebService;

namespace ElvoNex.Implementationen.Artikelverwaltung.ExportManuelleArtikel
{
	/// <summary>
	/// Bietet Funktionen, um Bilder von manuellen Artikel hoch zu laden.
	/// </summary>
	public interface IManuelleArtikelBildHochlader
	{
		/// <summary>
		/// Lädt die Bilder für die Artikel hoch.
		/// </summary>
		/// <param name="serverParameter">Serverparameter</param>
		/// <param name="artikelliste">Artikel</param>
		void LadeBilderHochFuer(ServerParameter serverParameter, IList<ManuellerArtikel> artikelliste);
	}
}
