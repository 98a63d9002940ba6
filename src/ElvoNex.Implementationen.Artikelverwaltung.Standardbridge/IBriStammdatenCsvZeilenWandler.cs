using GlobaleDefinitionen;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
	/// <summary>
	/// Wandelt BriStammdantenCsvZeile in Brie objekte.
	/// </summary>
	public interface IBriStammdatenCsvZeilenWandler
	{
		/// <summary>
		/// Wandelt die <see cref="BriStammdatenCsvZeile"/> in ein <see cref="Brie"/>.
		/// </summary>
		/// <param name="bridgeZeile"><see cref="BriStammdatenCsvZeile"/>.</param>
		/// <returns><see cref="Brie"/></returns>
		Brie Wandle(BriStammdatenCsvZeile bridgeZeile);

		/// <summary>
		/// Wandelt eine Liste von <see cref="BriStammdatenCsvZeile"/> in eine Liste von <see cref="Brie"/>.
		/// </summary>
		/// <param name="liste">Die Liste von <see cref="BriStammdatenCsvZeile"/>.</param>
		/// <returns>Liste von <see cref="Brie"/></returns>
		List<Brie> Wandle(ObservableCollection<BriStammdatenCsvZeile> liste);
	}
}
