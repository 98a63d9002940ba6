using GlobaleDefinitionen;
using System;
using System.Collections.Generic;
using GlobaleDefinitionen.WebService;

namespace ElvoNex.Implementationen.Artikelverwaltung.ExportManuelleArtikel
{
	/// <summary>
	/// Bietet Funktionen, um manuell angelegte Artikel zu ermitteln.
	/// </summary>
	public interface IManuelleArtikelService
	{
		/// <summary>
		/// Ermittelt manuell erfasste Artikel seit letzter Ausführung. Wird kein Datum übergeben, werden alle manuellen Artikel ermittelt.
		/// </summary>
		/// <param name="parameter">Server Parameter</param>
		/// <param name="datum">Datum der letzten Ausführung</param>
		/// <returns>Liste der Artikel</returns>
		IList<ManuellerArtikel> Ermittle(ServerParameter parameter, DateTime? datum);
	}
}
