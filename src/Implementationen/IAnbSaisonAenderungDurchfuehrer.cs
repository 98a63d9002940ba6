using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;

namespace Implementationen
{
	/// <summary>
	/// Implementation für die Durchführung der Saisonänderung
	/// </summary>
	public interface IAnbSaisonAenderungDurchfuehrer
	{
		/// <summary>
		/// Ändert die Saison der Artikel
		/// </summary>
		/// <param name="serverParameter">ServerParameter</param>
		/// <param name="saison">die Neue Saison</param>
		/// <param name="artikel">die zu ändernden Artikel</param>
		/// <param name="info">Die Buchungsinformation.</param>
		/// <param name="laufendeNummerZurueckSetzen">Flag, ob die laufende nummer zurückgesetzt werden soll.</param>
		IList<int> AktualisiereArtikelSaison(ServerParameter serverParameter, Sais saison, IList<int> artikel, AenderungsInfo info, bool laufendeNummerZurueckSetzen);

		/// <summary>
		/// Ändert die Saison des Artikel in den Auftragsbestelltabellen (Keine FIL-Distri)
		/// </summary>
		/// <param name="serverParameter">Serverparameter</param>
		/// <param name="saison">die Neue Saison</param>
		/// <param name="bestellNummern">Die zu aktualisierenden Bestellnummern</param>
		FehlerObjekt AktualisiereAuftragsSaison(ServerParameter serverParameter, int saison, IList<int> bestellNummern);
	}
}
