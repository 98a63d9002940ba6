using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
	/// <summary>
	/// Both AktualisiereFuer overloads store one rabatt value, either for AnbPosition objects or
	/// for bare Agru keys; Initialisiere can switch them to a separate data access first.
	/// </summary>
	public interface IAnbArtikelpreisAktualisierer
	{
		/// <summary>
		/// Initalisiert die Implementation mit einer hilfsleitung.
		/// </summary>
		/// <param name="dbZugriff">Datenzugriff</param>
		void Initialisiere(IDbZugriff dbZugriff);

		/// <summary>
		/// Speichert den Rabatt für die übergebenen Artikelpositionen
		/// </summary>
		/// <param name="parameter">Server Parmeter</param>
		/// <param name="rabatt">Der neue Rabatt in %.cent</param>
		/// <param name="positionen">Die betroffenenen Positionen</param>
		/// <returns></returns>
		FehlerObjekt AktualisiereFuer(ServerParameter parameter, decimal rabatt, IList<AnbPosition> positionen);

		/// <summary>
		/// Speichert den Rabatt für die übergebenen Auftragspositionen
		/// </summary>
		/// <param name="parameter">Server Parmeter</param>
		/// <param name="rabatt">Der neue Rabatt in %.cent</param>
		/// <param name="listeKeyAgru">Die betroffenenen AuftragsPositionen</param>
		/// <returns></returns>
		FehlerObjekt AktualisiereFuer(ServerParameter parameter, decimal rabatt, IList<int> listeKeyAgru);
	}
}
