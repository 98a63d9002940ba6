using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
	/// <summary>
	/// Bietet Funktionen, um die Anb-Posiitionen, die verändert werden sollen, zu laden.
	/// </summary>
	public interface IAnbPositionsLader
	{
		/// <summary>
		/// Liefert einen evtl. fehler
		/// </summary>
		FehlerObjekt Fehler { get; }

		/// <summary>
		/// Liefert die Auftragspositionen, die verändert werden.
		/// </summary>
		IList<AnbPosition> ListeDerPositionenMitAuftrag { get; }

		/// <summary>
		/// Liefert die Auftragspositionen, die auftragsreferenziert sind, sodass derzeit kein lieferantenauftrag vorliegt.
		/// </summary>
		IList<AnbPosition> ListeDerPositionenOhneAuftrag { get; }

		/// <summary>
		/// Liefert die Auftragspositionen, die für einen neuen lieferanten-artikel gebucht wurden.
		/// </summary>
		IList<AnbPosition> ListeDerPositionenFuerNeuenArtikel { get; }

		/// <summary>
		/// Liefert die Auftragspositionen, die verändert wurden und an dem der Des Adv betroffen ist.
		/// </summary>
		IList<AnbPosition> ListeDerPositionenFuerDesAdv { get; }

		/// <summary>
		/// Lädt die Positionen.
		/// Die Methode muss <see cref="IImplementation.InitalisiereImplementation"/> aufgerufen worden sein.
		/// </summary>
		/// <param name="positionen">Positionen</param>
		void LadeFuer(IList<AnbPosition> positionen);

		/// <summary>
		/// Lädt die Positionen.
		/// </summary>
		/// <param name="serverParameter">Serverparameter</param>
		/// <param name="positionen">Positionen</param>
		void LadeFuer(ServerParameter serverParameter, IList<AnbPosition> positionen);

		/// <summary>
		/// Lädt die Positionen Für Erstverteilung.
		/// Die Methode muss <see cref="IImplementation.InitalisiereImplementation"/> aufgerufen worden sein.
		/// </summary>
		/// <param name="positionen">Positionen</param>
		void LadeFuerErstverteilung(IList<AnbPosition> positionen);

		/// <summary>
		/// Lädt die Positionen Für Erstverteilung.
		/// </summary>
		/// <param name="serverParameter">Serverparameter</param>
		/// <param name="positionen">Positionen</param>
		void LadeFuerErstverteilung(ServerParameter serverParameter, IList<AnbPosition> positionen);
	}
}
