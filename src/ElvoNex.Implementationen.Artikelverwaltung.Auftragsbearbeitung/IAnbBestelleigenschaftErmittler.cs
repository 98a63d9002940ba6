using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
	/// <summary>
	/// schnittstelle für implementation die Aktives suchwort - Beig ermittlung durchführt
	/// </summary>
	public interface IAnbBestelleigenschaftErmittler
	{
		/// <summary>
		/// Gibt die bezeichnung zurück
		/// </summary>
		string Bezeichnung { get; }

		/// <summary>
		/// Gibt den key wieder 
		/// </summary>
		string Key { get; }

		/// <summary>
		/// Ermittelt die Aktivesuchwort - beig für die anb - position oder positionen
		/// Keine Abfrage auf löschkennzeichen
		/// </summary>
		/// <param name="beigListe">Liste der bestelleigenschaften</param>
		/// <param name="anbPositionen">Array der positionen</param>
		/// <returns>true, wenn die bestelleigenschaften gefunden wurden</returns>
		bool ErmittleFuer(ObservableCollection<Beig> beigListe, ObservableCollection<AnbPosition> anbPositionen);

		/// <summary>
		/// Ermittelt die Bestelleigenschaft für die anb - posiiton
		/// Keine Abfrage auf löschkennzeichen
		/// </summary>
		/// <param name="beigListe">Liste der bestelleigenschaften</param>
		/// <param name="anbPosition">Die position</param>
		/// <returns>true, wenn die bestelleigenschaften gefunden wurden</returns>
		bool ErmittleFuer(ObservableCollection<Beig> beigListe, AnbPosition anbPosition);
	}
}
