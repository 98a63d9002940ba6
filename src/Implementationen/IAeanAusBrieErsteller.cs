using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
	/// <summary>
	/// Erstellt die EANs aus einer Gruppe importierter Artikel.
	/// </summary>
	public interface IAeanAusBrieErsteller
	{
		/// <summary>
		/// All rows in brieGruppe share one int key; a single call yields their EANs.
		/// </summary>
		IList<Aean> ErstelleListeAeanAusBrieGruppe(IGrouping<int, Brie> brieGruppe);
	}
}
