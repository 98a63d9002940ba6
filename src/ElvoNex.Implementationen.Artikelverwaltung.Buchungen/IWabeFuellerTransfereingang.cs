using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
	/// <summary>
	/// Bietet Funktionen, um Warenbewegen für Transfereingänge zu buchen.
	/// </summary>
	public interface IWabeFuellerTransfereingang
	{
		/// <summary>
		/// Löscht die Warenbewegungen für den Transfereingang.
		/// </summary>
		/// <param name="buchung">Transfereingang-Buchung</param>
		/// <returns>Fehler oder null</returns>
		FehlerObjekt LoescheWarenbewegungenFuer(IBuchungTransfereingang buchung);

		/// <summary>
		/// Initialisiert das Objekt mit einem eigenen datenzugriff.
		/// </summary>
		/// <param name="dbZugriff">Datenzugriff</param>
		void Initialisiere(IDbZugriff dbZugriff);

		/// <summary>
		/// Füllt Warenbewegungen für den Transfereingang.
		/// </summary>
		/// <param name="buchung">Transfereingang-Buchung</param>
		/// <returns>Fehler oder null</returns>
		FehlerObjekt Fuelle(IBuchungTransfereingang buchung);
	}
}
