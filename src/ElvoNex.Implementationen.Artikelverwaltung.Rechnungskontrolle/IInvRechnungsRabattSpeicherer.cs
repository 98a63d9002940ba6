using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Rechnungskontrolle
{
	/// <summary>
	/// Schnittstelle für die Speicherung des <see cref="InvRechnungskopf.Rabatt"/>:s der Rechnung in die Angebote
	/// </summary>
	public interface IInvRechnungsRabattSpeicherer
	{
		/// <summary>
		/// Initalisiert die Implementation mit einer hilfsleitung.
		/// </summary>
		/// <param name="dbZugriff">Datenzugriff</param>
		void InitialisiereDbzugriff(IDbZugriff dbZugriff);

		/// <summary>
		/// Speichert den Rechnungsrabatt des übergebenen Rechnungkopf das <see cref="InvRechnungskopf.Lieferant"/> im bestellungsdelta im Fall von <see cref="EinstellungenEnumAbschnittArtikelverwaltung.InvRabattModell"/> = <see cref="InvRechnungsabattmodell.ErweitertesModell"/>.
		/// </summary>
		/// <param name="serverParameter">Server Parameter</param>
		/// <param name="rechnung">Rechnungskopf</param>
		/// <returns>null</returns>
		FehlerObjekt SpeichereDeltaRechnungsrabattBeiErweitertemRabattmodell(ServerParameter serverParameter, InvRechnungskopf rechnung);

		/// <summary>
		/// Speichert den Rechnungslieferantrenabatt des übergebenen Rechnungkopfs für alle Angebote des <see cref="InvRechnungskopf.Lieferant"/>.
		/// </summary>
		/// <param name="serverParameter">Server Parameter</param>
		/// <param name="rechnung">Rechnungskopf</param>
		/// <returns>null</returns>
		FehlerObjekt SpeichereLieferantenrabattBeiEinfachemRabattmodell(ServerParameter serverParameter, InvRechnungskopf rechnung);
	}
}
