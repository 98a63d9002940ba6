using GlobaleDefinitionen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Rechnungskontrolle
{
	/// <summary>
	/// Speichert einen das rechnungsdelta in der Führungskondition
	/// </summary>
	public interface IInvDeltaKonditionSpeicherer
	{
		/// <summary>
		/// Speichert die Konditionen abhängig von der RechnungsRabattModell
		/// </summary>
		/// <param name="serverParameter">Die Serverparameter</param>
		/// <param name="rechnung">Die Rechnung um die es geht.</param>
		/// <returns></returns>
		FehlerObjekt SpeichereKonditionen(ServerParameter serverParameter, InvRechnungskopf rechnung);
	}
}
