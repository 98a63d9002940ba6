using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
	/// <summary>
	/// Erstellt eine Artikellist für
	/// - Aktion-Artikelliste oder 
	/// - Aktion-Bildliste
	/// </summary>
	public interface IAktionArtikellisteErsteller
	{
		/// <summary>
		/// Erstellt und gibt die Aktion-Artikelliste zurück, wenn <paramref name="reportParameter"/> eines der Typen <see cref="ReportTypEnum.PMA_ARTIKELLISTE"/> bzw. <see cref="ReportTypEnum.AKTION_ARTIKELLISTE"/> ist.
		/// </summary>
		/// <param name="serverParameter">Server Parameter</param>
		/// <param name="reportParameter">Report-Parameter, wie das Ergebnis aussehen bzw. eingeschränkt werden soll</param>
		/// <returns>Liste von Artikeln<see cref="List{PmaArtikellisteReport}"/></returns>
		IList<PmaArtikellisteReport> Erstelle(ServerParameter serverParameter, AktionArtikellisteParameter reportParameter);
	}
}
