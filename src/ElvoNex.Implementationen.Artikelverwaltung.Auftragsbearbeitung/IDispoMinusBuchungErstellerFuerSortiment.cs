using GlobaleDefinitionen;
using System.Collections.Generic;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
	/// <summary>
	/// Bietet eine Funktion, um gestapelt Dispo-Minus-Buchungen zu erstellen.
	/// </summary>
	public interface IDispoMinusBuchungErstellerFuerSortiment
	{
		/// <summary>
		/// Erstellt die Liste der Dispo-Minus-Buchungen.
		/// Die Methode muss <see cref="IImplementation.InitalisiereImplementation"/> aufgerufen worden sein.
		/// </summary>
		/// <param name="serverParameter">Serverparameter</param>
		/// <param name="buchungsMengen">Die aus <see cref="IAnbPositionsMengenErmittler"/> ermittelten Buchungsmengen</param>
		/// <param name="bestellkonditionen">Die aus <see cref="IAnbBestellkonditionenErmittler"/> ermittelten Informationen Mwst.-Satz etc.</param>
		/// <param name="druckVorgabe">Die aus <see cref="DruckvorgabenFactory"/> ermittelten Informationen über den Preis.</param>
		List<BuchungDispoMinus> Erzeuge(ServerParameter serverParameter, IList<Buchungsmenge> buchungsMengen, Bestellkonditionen bestellkonditionen, DruckVorgabe druckVorgabe);
	}
}
