using GlobaleDefinitionen;
using System.Collections.Generic;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
	/// <summary>
	/// Bietet Funktionen, um Auftragspositionen zu ermitteln.
	/// </summary>
	public interface IAnbPositionenSucher
	{
		/// <summary>
		/// Liefert die im letzten Schritt verwendeten Suchparameter aus <see cref="Erstelle"/>.
		/// </summary>
		AnbPositionSuchParameter AnbPositionSuchParameter { get; }

		/// <summary>
		///	Ermittelt die zu aktualisierenden Positionen.
		/// </summary>
		/// <param name="positionen">Eltern-positionen</param>
		/// <returns>Aktualisierbaren positionen</returns>
		IList<AnbPosition> ErmittleAktualisierbarePositionen(IList<AnbPosition> positionen);

		/// <summary>
		/// Erstellt die Suchparameter, um die zu aktualisierenden positionen zu ermitteln.
		/// </summary>
		/// <param name="positionen">Lead-positionen</param>
		/// <returns>Suchparameter</returns>
		AnbPositionSuchParameter Erstelle(IList<AnbPosition> positionen);
	}
}
