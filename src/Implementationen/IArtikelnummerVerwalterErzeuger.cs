/*
 * Creates an IArtikelnummerVerwalter per ServerParameter; the settable Fehler property holds an
 * error object.
 */
using ElvoNex.Implementationen.Artikelverwaltung;

using GlobaleDefinitionen;

namespace Implementationen
{
	public interface IArtikelnummerVerwalterErzeuger
	{
		FehlerObjekt Fehler { get; set; }
        IArtikelnummerVerwalter Erzeuge(ServerParameter serverParameter);
	}
}
