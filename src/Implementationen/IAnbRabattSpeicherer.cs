using GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;

namespace Implementationen
{
	/// <summary>
	/// Bietet Funktionen, um den Rabatt von Bestellungen (von auf Lager-Buchungen) zu speichern.
	/// </summary>
	public interface IAnbRabattSpeicherer
	{
		/// <summary>
		/// Speichert den Rabatt für die in <paramref name="parameter"/> übergebenen Bestellungen "Von Auf Lager".
		/// </summary>
		/// <param name="parameter">Parameter, welche BestellNr gesucht und gespeichert werden muss.</param>
		/// <returns>Liefert das Fehlerobjekt.</returns>
		FehlerObjekt SpeichereRabatte(AnbRabattSpeichernParameter parameter);
	}
}
