using GlobaleDefinitionen;

namespace Implementationen
{
	/// <summary>
	/// Bietet funktionen, um Artikel zu kopieren.
	/// </summary>
	public interface IArtikelKopierer
	{
		/// <summary>
		/// Kopiert die Artikel.
		/// </summary>
		/// <param name="parameter">Serverparameter.</param>
		/// <param name="artikeldaten">Artikeldaten.</param>
		/// <param name="onlineArtikelUebernehmen">Flag, das angibt, ob die Felder der Online-Artikel gesetzt werden.</param>
		/// <returns>Artikeldaten des zu kopierenden Artikels.</returns>
		Artikeldaten Kopiere(ServerParameter parameter, Artikeldaten artikeldaten, bool onlineArtikelUebernehmen = false);
	}
}
