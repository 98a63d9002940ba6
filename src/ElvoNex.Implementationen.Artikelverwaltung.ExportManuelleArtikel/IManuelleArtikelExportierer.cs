using GlobaleDefinitionen;
using System;

namespace ElvoNex.Implementationen.Artikelverwaltung.ExportManuelleArtikel
{
	/// <summary>
	/// Counterpart to IManuelleArtikelService.Ermittle, which takes the same nullable date with the
	/// same meaning.
	/// </summary>
	public interface IManuelleArtikelExportierer
	{
		/// <summary>
		/// Exportiert alle manuell erfassten Artikel seit letzter Ausführung. Wird kein Datum übergeben, werden alle manuellen Artikel exportiert.
		/// </summary>
		/// <param name="parameter">Server Parameter</param>
		/// <param name="letzteAusfuehrung">Das Datum, wann eine Ausführung stattgefunden hat</param>
		/// <returns></returns>
		string Exportiere(ServerParameter parameter, DateTime? letzteAusfuehrung);
	}
}
