using System;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen
{
	/// <summary>
	/// Bietet Funktionen, um die Preisdifferenzen zu ermitteln.
	/// </summary>
	public interface IArtikelPreisPruefer
	{
		/// <summary>
		/// Prüft, ob die Preise des Artikels zu den übergebenen zukünftigen Datumswerten gespeichert werden können.
		/// </summary>
		/// <param name="serverParameter">Server-Parameter</param>
		/// <param name="artikel">Artikel</param>
		/// <param name="zukuenftigeDatumswerte">In der Zukunft liegende Datumswerte</param>
		/// <returns>Fehler oder null</returns>
		FehlerObjekt KoennenDiePreisGespeichertWerden(ServerParameter serverParameter, Artikel artikel, IList<DateTime> zukuenftigeDatumswerte);
	}
}
