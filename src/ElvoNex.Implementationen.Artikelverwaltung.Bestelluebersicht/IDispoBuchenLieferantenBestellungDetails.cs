using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Bestelluebersicht
{
	/// <summary>
	/// Schnittstelle für die Dispoverwaltung mit denen "LieferantenBestellungsDetails"  verarbeitet werden können
	/// </summary>
	public interface IDispoBuchenLieferantenBestellungDetails
	{
		/// <summary>
		/// Gebucht aus lieferanten-details-liste die dispo-minus-buchungen für die Sub-Auftragspositionen.
		/// </summary>
		/// <param name="serverParameter">Serverparameter.</param>
		/// <param name="bestellungDetails">Parameter</param>
		/// <returns>Liefert fehler-Objekt. Nicht null im Fehlerfall.</returns>
		FehlerObjekt BucheDispoMinusFuerAusgewaehlteAuftraege(ServerParameter serverParameter, IList<LieferantenBestellungDetails> bestellungDetails);
	}
}
