using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
	public interface IAnbKonditionAktualisierer
	{
		/// <summary>
		/// Keys of new assignments; settable, so callers may read or replace it around
		/// Aktualisiere.
		/// </summary>
		IList<int> NeueZuordnungen { get; set; }

		/// <summary>
		/// 	Aktualisiert die Konditionen
		/// </summary>
		/// <param name="parameter"></param>
		/// <param name="erweiterteRabatte"></param>
		/// <returns></returns>
		FehlerObjekt Aktualisiere(ServerParameter parameter, AnbErweiterteRabatteUebernehmenParameter erweiterteRabatte);
	}
}
