using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;

namespace ElvoNex.WinWa.Artikelverwaltung
{
	/// <summary>
	/// Schittstelle des vorbereiters der wareneingang-daten.
	/// </summary>
	public interface IMengenKorrekturDatenVorbereiter
	{
		/// <summary>
		/// Erstellt einen Parameter aus den Daten des übergebenen Buchung Position
		/// </summary>
		/// <returns>WareneingangBuchnungsParameter</returns>
		WareneingangBuchungsParameter ErstelleWareneingangsDatenAusListe(AnbPosition anbPosition, WareneingangBuchungsParameter wareneingangBuchungsParameter, Artikelpreise artikelpreise, DruckVorgabe druckVorgabe, string keyBeig);
	}
}
