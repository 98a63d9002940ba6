using ElvoNex.Datenzugriff;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Bestelluebersicht
{
	/// <summary>
	/// Updates the positions of an order from new bookings, or removes linked supplier orders; both
	/// report their outcome through a FehlerObjekt.
	/// </summary>
	public interface IBplaAktualisierer
	{
		/// <summary>
		/// Supplies the database access that Aktualisiere and Loesche work through.
		/// </summary>
		void InitialisiereDbZugriff(IDbZugriff dbZugriff);

		/// <summary>
		/// Aktualisiert die Position(en) einer Bestellung
		/// </summary>
		/// <param name="serverParameter">Server Parameter</param>
		/// <param name="buchungsListe">Die neuen "aktualisierten" Buchungen</param>
		/// <param name="lieferantenAuftragsNr">LAufNr</param>
		/// <returns>FehlerObjekt</returns>
		FehlerObjekt Aktualisiere(ServerParameter serverParameter, IList<IBuchung> buchungsListe, string lieferantenAuftragsNr);

		/// <summary>
		/// Entfernt einen bestimmten / alle (lieferantenAuftragsNR == null) der verbundenen Lieferantenaufträge
		/// </summary>
		/// <param name="serverParameter"></param>
		/// <param name="bestellNummer"></param>
		/// <param name="lieferantenAuftragsNr"></param>
		/// <returns></returns>
		FehlerObjekt Loesche(ServerParameter serverParameter, int bestellNummer, string lieferantenAuftragsNr);
	}
}
