using GlobaleDefinitionen;

namespace Implementationen
{
	/// <summary>
	/// Takes only server parameters; the implementation itself decides which articles are assigned.
	/// </summary>
	public interface IArtikelZuSchaufensterZuordner
	{
		/// <summary>
		/// Ordnet Artikel dem Schaufenster zu
		/// </summary>
		/// <param name="serverParameter">Serverparameter</param>
		void OrdneArtikelDemSchaufensterZu(ServerParameter serverParameter);
	}
}
