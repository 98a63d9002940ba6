using GlobaleDefinitionen;

namespace Implementationen
{
	/// <summary>
	/// Ermittelt Minimale und Maximale Artikelgröße aus einem gegebenen <see cref="Artikel"/>
	/// </summary>
	public interface IArtikelMinMaxGroessenErmittler
	{
		/// <summary>
		/// Gibt die ermittelte, minimale Größe wieder.
		/// </summary>
		string MinGroesse { get; }

		/// <summary>
		/// Gibt die Ermittelte, maximale Größe wieder.
		/// </summary>
		string MaxGroesse { get; }

		/// <summary>
		/// Ermittelt die minimale-, bzw. maximalgröße aus der übergebenen 
		/// Minimalposref-, Maximalposref- und GrößenGang-Parameter.
		/// </summary>
		/// <param name="serverParameter">Serverparameters.</param>
		/// <param name="minposref">Minimale Positionsreferenz.</param>
		/// <param name="maxposref">Maximale Positionsreferenz.</param>
		/// <param name="groessengang">Größengang.</param>
		void ErmittelGroessenFuer(ServerParameter serverParameter, byte? minposref, byte? maxposref, string groessengang);
	}
}
