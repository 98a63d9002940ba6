/*
 * Declares one processing step that takes server parameters and returns its result as a string.
 */
using GlobaleDefinitionen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.ElektronischePreise
{
	public interface IEpVerarbeiter
	{
		string Verarbeite(ServerParameter parameter);
	}
}
