using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
// ReSharper disable once CheckNamespace

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
	/// <summary>
	/// Schnittstelle für den Ersteller von <see cref="Wareneingangsdaten"/>.
	/// </summary>
	public interface IWareneingangsDatenVorbereiter
	{
		/// <summary>
		/// Erstellte liste von Wareneingangsdaten.
		/// </summary>
		IList<Wareneingangsdaten> WareneingangsdatenListe { get; set; }

		/// <summary>
		/// Erstellt die wareneingangsdaten.
		/// </summary>
		/// <param name="anbpositionen">Die Anb-Positionen</param>
		/// <param name="wareneingangsBuchnungsEinstellungen">Einstellungen für die Wareneingangsbuchung</param>
		/// <param name="erstverteilungAktiv">Flag, der angibt, ob die Erstverteilung aktiv ist.</param>
		void Wandle(IList<AnbPosition> anbpositionen, WareneingangsBuchnungsEinstellungen wareneingangsBuchnungsEinstellungen, bool erstverteilungAktiv);

		/// <summary>
		/// Initialisiert oder reinitialisiert des objekt in seinen ursprungszustand
		/// </summary>
		void Initialisiere();
	}
}
