/*
 * Declares a single booking step for one RetourePosition that returns a list of integers.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
	public interface ILagerRetourenFilialverschiebungBucher
	{
		IList<int> Buche(ServerParameter serverParameter, RetourePosition position);
	}
}
