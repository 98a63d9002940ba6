using System.Collections.Generic;
using GlobaleDefinitionen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
	/// <summary>
	/// Stellt Funktionen für das Stornieren der Transfereingänge in einer Implementation
	/// </summary>
	public interface ITransfereingangStornierer
	{
		/// <summary>
		/// Storniert Versand als Bestandsstorno (VK-Kommissar gebundener Bestand im Storno)
		/// </summary>
		/// <param name="serverParameter">ServerParameter</param>
		/// <param name="positionen">Liste der TransferEingangsPosition</param>
		/// <param name="buchungsEinstellungen">Einstellung, die den Unterschied zwischen TransferStorno und VErsandRetouren bestimmen </param>
		/// <returns></returns>
		FehlerObjekt StorniereVersandAlsBestand(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);

		/// <summary>
		/// Storniert Versand als Retoure (VK-Kommissar gebundener Bestand im Storno)
		/// </summary>
		/// <param name="serverParameter">ServerParameter</param>
		/// <param name="positionen">Liste der TransferEingangsPosition</param>
		/// <param name="buchungsEinstellungen">Einstellung, die den Unterschied zwischen TransferStorno und VErsandRetouren bestimmen </param>
		/// <returns></returns>
		FehlerObjekt StorniereVersandAlsRetoure(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);

		/// <summary>
		/// Storniert Offenen Versand 
		/// </summary>
		/// <param name="serverParameter">ServerParameter</param>
		/// <param name="positionen">Liste der TransferEingangsPosition</param>
		/// <param name="buchungsEinstellungen">Einstellung, die den Unterschied zwischen TransferStorno und VErsandRetouren bestimmen </param>
		/// <returns></returns>
		FehlerObjekt StorniereOffnenVersand(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);

		/// <summary>
		/// Storniert Empfangs - buchung
		/// </summary>
		/// <param name="serverParameter">ServerParameter</param>
		/// <param name="positionen">Liste der TransferEingangsPosition</param>
		/// <param name="buchungsEinstellungen">Einstellung, die den Unterschied zwischen TransferStorno und VErsandRetouren bestimmen </param>
		/// <returns></returns>
		FehlerObjekt StorniereEmpfang(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);

		/// <summary>
		/// Bucht empfang als Retoure.
		/// </summary>
		/// <param name="serverParameter">ServerParameter</param>
		/// <param name="positionen">Liste der TransferEingangsPosition</param>
		/// <param name="buchungsEinstellungen">Einstellung, die den Unterschied zwischen TransferStorno und VErsandRetouren bestimmen </param>
		/// <returns></returns>
		FehlerObjekt BucheEmpfangAlsRetoure(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);
	}
}
