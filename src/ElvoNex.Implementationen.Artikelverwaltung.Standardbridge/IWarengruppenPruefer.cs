using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
	/// <summary>
	/// Läd basierend auf der Saison, welche Warengruppen zuläsig und bestimmt ihren Key in der Warengruppe über einen <see cref="ElvoNex.Implementationen.Artikelverwaltung.Standardbridge.IArtikelNrBestandteileverwalter"/>
	/// über die Saison des Importierten Artikels.
	/// </summary>
	public interface IWarengruppenPruefer : IBriePrueferElemente
	{
		/// <summary>
		/// Intialisiert den Prüfer
		/// </summary>
		/// <param name="ermittler">Elementeermittler</param>
		/// <param name="istFedas">Gibt an, ob es sich um einen Fedas-Import handelt.</param>
		void Initialisierung(IArtikelNrBestandteileverwalter ermittler, bool istFedas);
	}
}
