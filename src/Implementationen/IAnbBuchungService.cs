using GlobaleDefinitionen;
using System.ServiceModel;

namespace Implementationen
{
	/// <summary>
	/// Literferantenartikelpositionen buchen
	/// </summary>
	[ServiceContract]
	public interface IAnbBuchungService
	{
		/// <summary>
		/// Bucht LieferantenartikelPositionen von ANB und schreibt Buchungen fort
		/// </summary>
		/// <param name="serverParameter">ServerParameter</param>
		/// <param name="anbBuchungsParameter">Parameter und ausgewaehlte Artikel mit Header zu einer Verteilung aus Umbuchung</param>
		/// <param name="laufendeNummerZurueckSetzen">Flag, ob die laufende nummer zurückgesetzt werden soll.</param>
		/// <returns>Bei Erfolg ist der Rückgabewert (null), ansonsten Fehlerobjekt</returns>
		[OperationContract]
		FehlerObjekt Buche(ServerParameter serverParameter, AnbBuchungsParameter anbBuchungsParameter, bool laufendeNummerZurueckSetzen);
	}
}
