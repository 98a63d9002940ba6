using System.Collections.Generic;
using System.ServiceModel;
using GlobaleDefinitionen;

namespace Implementationen
{
	/// <summary>
	/// Bietet Funktionen, um auf Artikel-Aktionen zuzugreifen.
	/// </summary>
	[ServiceContract]
	public interface IArtikelAktionService
	{
		/// <summary>
		/// Ermittelt die ArtikelAktionen für die Gegebene Artikelgruppe.
		/// </summary>
		/// <param name="serverParameter">Serverparameter.</param>
		/// <param name="keyAgru">Artikelgruppenschlüssel.</param>
		/// <param name="keyAaus">Aktionsartenschlüssel.</param>
		/// <returns>Gefundene #ArtikelAktion#.</returns>
		[OperationContract]
		IList<ArtikelAktion> HoleArtikelAktionenFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus);
	}
}
