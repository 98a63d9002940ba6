using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
	/// <summary>
	/// Schnittstelle für den Ersteller der Wareneingang-Buchungen.
	/// </summary>
	public interface IWareneingangBuchungErsteller
	{
		/// <summary>
		/// Erstellt die wareneingang-Buchung aus der übergebenen wareneingang-Position.
		/// </summary>
		BuchungWareneingang ErstelleBuchungAus(ServerParameter serverParameter, WareneingangBuchungsParameter parameter, bool optionVkSollAlsVkSollCharge);
	}
}
