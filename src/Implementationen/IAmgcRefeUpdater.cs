using GlobaleDefinitionen;

namespace Implementationen
{
	/// <summary>
	/// Schnittstelle um die Artikelzähler (min-/maxposref) herbeizuholen.
	/// </summary>
	public interface IAmgcRefeUpdater
	{
		/// <summary>
		/// Aktualisiert die Artikelzähler (min-/maxposref FedasNr).
		/// Die Daten liegen in der Amgc Tabelle vor.
		/// </summary>
		/// <param name="serverParameter">Serverparameter.</param>
		void AktualisiereRefe(ServerParameter serverParameter);
	}
}
