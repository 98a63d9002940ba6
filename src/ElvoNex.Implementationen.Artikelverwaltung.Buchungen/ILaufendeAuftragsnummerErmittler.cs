using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
	public interface ILaufendeAuftragsnummerErmittler
	{
		/// <summary>
		/// Derives a unique order number from the given number; InitialisiereImplementation can
		/// first switch it to its own data access to avoid conflicts with running transactions.
		/// </summary>
		string ErzeugeEindeutigeAuftragsnummer(ServerParameter parameter, string nummer);

		/// <summary>
		/// Initialisiert die Implementation mit einer eigenen Datenbank.
		/// Um Konflikte mit laufenden Transaktionen zu verhindern, kann für diese Zeit, ein neuer Datenzugriff verwendet werden.
		/// </summary>
		/// <param name="dbZugriff">Neuer Datenzugriff, der für die zeit, in der diese Implementation verwendet wird, in verwendung ist.</param>
		void InitialisiereImplementation(IDbZugriff dbZugriff);
	}
}
