/*
 * Mirrors IWabeFuellerTransfereingang with the same three members, each taking an
 * IBuchungTransfereingangStorno instead of an IBuchungTransfereingang.
 */
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using ElvoNex.Datenzugriff;

namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
	public interface IWabeFuellerTransfereingangStorno
	{
		FehlerObjekt LoescheWarenbewegungenFuer(IBuchungTransfereingangStorno buchung);
		/// <summary>
		/// Supplies a separate data access, as in the non-storno interface.
		/// </summary>
		void Initialisiere(IDbZugriff dbZugriff);
		FehlerObjekt Fuelle(IBuchungTransfereingangStorno buchung);
	}
}
