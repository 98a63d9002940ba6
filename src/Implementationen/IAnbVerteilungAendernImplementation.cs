using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using System.Collections.Generic;

namespace Implementationen
{
	/// <summary>
	/// AendereVerteilung moves the listed BpagParameter entries to the target key keyVert and
	/// returns null on success; AktualisiereVerteilungVorDemAnwenden refreshes an existing key
	/// before a BuchungVerteilung is applied.
	/// </summary>
	public interface IAnbVerteilungAendernImplementation
	{
		/// <summary>
		/// Ändert die Verteilung für die übergebenen Parameter
		/// </summary>
		/// <param name="serverParameter"></param>
		/// <param name="parameterListe">Die zu änderenden Verteilungsparameter in der Liste</param>
		/// <param name="keyVert">Der Ziel-Verteilungsschlüssel</param>
		/// <returns>Bei Erfolg ist der der Rückgabewert (null), ansonsten Fehlerobjekt</returns>
		FehlerObjekt AendereVerteilung(ServerParameter serverParameter, IList<BpagParameter> parameterListe, int keyVert);

		/// <summary>
		/// Für den aktuller VErteilungsvorgang aktueller eventuell vorhandener Verteilungsschlüssel geupdated
		/// </summary>
		/// <param name="serverParameter">ServerParameter</param>
		/// <param name="parameter">Buchungsparameter</param>
		/// <returns>FehlerObjekt</returns>
		FehlerObjekt AktualisiereVerteilungVorDemAnwenden(ServerParameter serverParameter, BuchungVerteilung parameter);
	}
}
