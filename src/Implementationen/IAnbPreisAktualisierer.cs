using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using System.Collections.Generic;

namespace Implementationen
{
	/// <summary>
	/// Aktualisiert die Bestelleinkaufspreise der Anb-Positionen, die für Reports notwendig sind.
	/// </summary>
	public interface IAnbPreisAktualisierer
	{
		/// <summary>
		/// Aktualisiert <see cref="AnbPosition.EinzelMenge"/>.
		/// Sucht die <see cref="AnbPosition">ANB-Positionen</see>.
		/// Für die Artikel (<see cref="Buchungsset.KeyArti"/>), die gebucht worden, wird der Einkaufswert im aktualisiert.
		/// Dabei berücksichtigt er den Rabatt der Anb-Position.
		/// NextPreis in Artikelpreise überschreiben,von Bestellung auf Lager
		/// </summary>
		/// <param name="weBuchungen">Liste der Wareneingangsbuchungen.</param>
		FehlerObjekt Aktualisiere(IList<BuchungWareneingang> weBuchungen);
	}
}
