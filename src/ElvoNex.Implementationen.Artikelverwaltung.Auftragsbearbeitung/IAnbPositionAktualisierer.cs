using System.Collections.Generic;
using ElvoNex.WinWa.Artikelverwaltung;
using GlobaleDefinitionen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
	/// <summary>
	/// Bietet Funktionen, um Anb-Positionen zu aktualisieren.
	/// </summary>
	public interface IAnbPositionAktualisierer
	{
		/// <summary>
		/// Liefert einen evtl. fehler
		/// </summary>
		FehlerObjekt Fehler { get; }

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

		/// <summary>
		/// Erstellt die parameter, um die positionen zu ermitteln, die aktualisiert werden sollen.
		/// </summary>
		/// <param name="positionen">Gewählte positionen</param>
		/// <returns>Suchparameter</returns>
		AnbPositionSuchParameter ErstelleAnbPositionSuchParameterFuer(IList<AnbPosition> positionen);

		/// <summary>
		/// Aktualisiert anbposition(en), das heisst: 
		/// Sucht Positionen, die abweichen.
		/// Holt alle sonstigen daten, die verändert werden müssen
		/// </summary>
		/// <param name="ausgewaehltePositionen">Die Benutzer - ausgewählten Positionen (Artikel)</param>
		/// <param name="auftragsPositionen">Die Anb-Positionen, die aktualisiert werden sollen</param>
		void Aktualisiere(IList<AnbPosition> ausgewaehltePositionen, IList<AnbPosition> auftragsPositionen);

		/// <summary>
		/// Aktualisiert anbposition(en), das heisst: 
		/// Sucht Positionen, die abweichen.
		/// Holt alle sonstigen daten, die verändert werden müssen
		/// </summary>
		/// <param name="auftragsPositionen">Die anbpositionen, die aktualisiert werden sollen</param>
		/// <param name="ausgewaehltePositionen">Die Benutzer - ausgewählten Positionen, die als Vorbild dienen</param>
		/// <param name="geladenePositionsListen">Die bereits zu den anbpositionen ermittelten positionen.</param>
		void Aktualisiere(IList<AnbPosition> auftragsPositionen, IList<AnbPosition> ausgewaehltePositionen, AnbPositionsListen geladenePositionsListen);
	}
}
