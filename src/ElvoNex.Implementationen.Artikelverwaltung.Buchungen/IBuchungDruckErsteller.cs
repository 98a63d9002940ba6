/*
 * Declares one operation that turns a list of BuchungDruckPosition entries into BuchungDruck
 * records.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
	public interface IBuchungDruckErsteller
	{
		/// <summary>
		/// Takes the same keyAgru and keyAaus keys as IBuchungDruckPositionsErmittler.
		/// </summary>
		IList<BuchungDruck> Erstelle(ServerParameter parameter, int keyAgru, byte keyAaus, IList<BuchungDruckPosition> positionen);
	}
}
