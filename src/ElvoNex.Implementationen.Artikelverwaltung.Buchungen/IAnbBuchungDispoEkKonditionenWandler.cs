using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
	/// <summary>
	/// Schittstelle des Wandler von <see cref="AnbPosition"/> in <see cref="BuchungDispoEkKonditionen"/>.
	/// </summary>
	public interface IAnbBuchungDispoEkKonditionenWandler
	{
		/// <summary>
		/// Wandelt die ausgewählten Positionen aus <see cref="AnbPosition"/> in <see cref="BuchungDispoEkKonditionen"/>
		/// </summary>
		/// <param name="serverParameter"></param>
		/// <param name="positionen">Ausgewählten Positionen</param>
		/// <returns></returns>
		IList<BuchungDispoEkKonditionen> Wandle(ServerParameter serverParameter, IList<AnbPosition> positionen);
	}
}
