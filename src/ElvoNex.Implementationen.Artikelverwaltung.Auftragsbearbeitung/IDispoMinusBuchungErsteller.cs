using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
	/// <summary>
	/// Bietet eine Funktion, um gestapelt Dispo-Minus-Buchungen zu erstellen.
	/// </summary>
	public interface IDispoMinusBuchungErsteller
	{
		/// <summary>
		/// Erstellt die Liste der Dispo-Minus-Buchungen.
		/// Die Methode muss <see cref="IImplementation.InitalisiereImplementation"/> aufgerufen worden sein.
		/// </summary>
		/// <param name="serverParameter">Serverparameter</param>
		/// <param name="buchungsMengen">Die aus <see cref="IAnbPositionsMengenErmittler"/> ermittelten Buchungsmengen</param>
		/// <param name="bestellkonditionen">Die aus <see cref="IAnbBestellkonditionenErmittler"/> ermittelten Informationen Mwst.-Satz etc.</param>
		/// <param name="druckVorgabe">Die aus <see cref="DruckvorgabenFactory"/> ermittelten Informationen über den Preis.</param>
		/// <param name="bestellNr">Die bestellnr</param>
		/// <param name="lfdNr">Die lfdNr</param>
		IList<BuchungDispoMinus> ErstelleDispoMinusBuchungen(ServerParameter serverParameter, IEnumerable<Buchungsmenge> buchungsMengen,
			Bestellkonditionen bestellkonditionen, DruckVorgabe druckVorgabe, int bestellNr, short lfdNr);
	}
}
