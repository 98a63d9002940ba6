using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
	/// <summary>
	/// Bietet Funktionen, um Artikel fortzuschreiben.
	/// </summary>
	public interface IArtikelSaisonFortSchreiber
	{
		/// <summary>
		/// Schreibt den Artikel fort.
		/// </summary>
		/// <param name="serverParameter">Serverparameter.</param>
		/// <param name="keyAgru">Schlüssel des Artikels.</param>
		/// <param name="ettikettendruck">Flag, ob eine Buchung gedruckt werden soll.</param>
		/// <param name="laufendeNummerZurueckSetzen">Flag, ob die laufende nummer zurückgesetzt werden soll.</param>
		/// <returns>Fehler oder null.</returns>
		FehlerObjekt SchreibeArtikelFort(ServerParameter serverParameter, int keyAgru, bool ettikettendruck, bool laufendeNummerZurueckSetzen);

		/// <summary>
		/// Schreibt die Artikelliste fort.
		/// </summary>
		/// <param name="serverParameter">Serverparameter.</param>
		/// <param name="artikel">Schlüssel der Artikel.</param>
		/// <param name="ettikettendruck">Flag, ob eine Buchung gedruckt werden soll.</param>
		/// <param name="laufendeNummerZurueckSetzen">Flag, ob die laufende nummer zurückgesetzt werden soll.</param>
		/// <returns>Fehler oder null.</returns>
		FehlerObjekt SchreibeArtikellisteFort(ServerParameter serverParameter, IList<int> artikel, bool ettikettendruck, bool laufendeNummerZurueckSetzen);
	}
}
