using GlobaleDefinitionen;
using ElvoNex.Resourcen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
	/// <summary>
	/// Hat im Falle das Prüfelement ein Schlüssel ist, ausgehend 
	/// von dem anderen Eingabedaten zum dazugehörigen Schlüssel auflösen kann.
	/// </summary>
	// ReSharper disable once CheckNamespace
	public interface IBriePrueferElemente
	{
		/// <summary>
		/// Die Spaltenbeschriftung vom <see cref="BriStammdatenCsvZeile"/>.
		/// </summary>
		StandardbridgePruefer Typ { get; }

		/// <summary>
		/// Lässt sich bestimmen, ob die einfache Beschreibung an dem BriStammdatenCsvZeile nach dem Bereiningen na dem Initialisieren vorhanden war.
		/// </summary>
		/// <remarks>
		/// Sollte das so sein, heißt das, dass die Notation muss falsch sein.
		/// Alle werte wie Null-dateien sollten als Notverarbeitete wert einfach der privaten Variable zugewiesen werden.
		/// Diese kann dann abgefragt werden von <see cref="NrFehlt"/>.
		/// </remarks>
		bool NrFehlt { get; }

		/// <summary>
		/// der Resourcenmanager
		/// </summary>
		IWinWaResourcenManager ResourcenManager { get; set; }

		/// <summary>
		/// Initialisierung des <see cref="IBriePrueferElemente"/>.
		/// </summary>
		/// <param name="ermittler">Der Ermitter, der alle Bestandteiled der Artikelnummer auflöst.</param>
		/// <remarks>
		/// Erhält einen Artikelnummer-Wandler <see cref="IArtikelNrBestandteileverwalter"/>.
		/// </remarks>
		void Initialisierung(IArtikelNrBestandteileverwalter ermittler);

		/// <summary>
		/// Prüft einen gegebenen <see cref="BriStammdatenCsvZeile"/>.
		/// </summary>
		/// <param name="brie">Die zu prüfende <see cref="BriStammdatenCsvZeile"/>.</param>
		/// <returns>Fehlertext bei fehler bzw. Leertext je nachdem was die Prüfung ergibt.</returns>
		string Pruefe(Brie brie);
	}
}
