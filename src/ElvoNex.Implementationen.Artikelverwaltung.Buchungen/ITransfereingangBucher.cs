using System.Collections.Generic;
using GlobaleDefinitionen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
	/// <summary>
	/// Stellt Funktionen für das Buchen der Transfereingänge in einer Implementation
	/// </summary>
	public interface ITransfereingangBucher
	{
		/// <summary>
		/// Bucht TransferEingangs Position  (Buchung ist nicht von Transfer abhängig)
		/// </summary>
		/// <param name="serverParameter">ServerParameter</param>
		/// <param name="belegnummer">Die belegnummer, für die die Buchungen gebucht werden sollen</param>
		/// <returns>
		/// FehlerObjekt
		/// </returns>
		FehlerObjekt BucheTransfers(ServerParameter serverParameter, string belegnummer);

		/// <summary>
		/// Bucht TransferEingangs Position  (Buchung ist nicht von Transfer abhängig)
		/// </summary>
		/// <param name="serverParameter">ServerParameter</param>
		/// <param name="positionen">Liste der TransferEingangsPositionen</param>
		/// <param name="buchungsEinstellungen">Die Einstellungen, nach denen Gebucht werden soll</param>
		/// <returns>
		/// TransfereingangBuchungsergebnis-Objekt
		/// </returns>
		TransfereingangBuchungsergebnis BucheTransfers(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);

		/// <summary>
		/// Bucht TransferStorno für TransferEingangs Position 
		/// </summary>
		/// <param name="serverParameter">ServerParameter</param>
		/// <param name="positionen">Liste der TransferEingangsPosition</param>
		/// <param name="buchungsEinstellungen">Die Einstellungen, nach denen Gebucht werden soll</param>
		/// <param name="stornoTyp">Storno Typ für die Berechnung der Buchungsmenge = (BucheMenge - StorniereMenge)</param>
		/// <returns>
		/// TransfereingangBuchungsergebnis-Objekt
		/// </returns>
		TransfereingangBuchungsergebnis BucheTransferStornos(ServerParameter serverParameter, IList<TrfsPosition> positionen,
			TrfsBuchnungsEinstellungen buchungsEinstellungen, TrfsStornoTypEnum stornoTyp);

		/// <summary>
		/// Bucht Retouren
		/// </summary>
		/// <param name="serverParameter">SeverParameter</param>
		/// <param name="positionen">Liste der TransferEingangsPosition</param>
		/// <param name="buchungsEinstellungen">Die Einstellungen, nach denen Gebucht werden soll</param>
		/// <returns></returns>
		TransfereingangBuchungsergebnis BucheTransferRetoure(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);
	}
}
