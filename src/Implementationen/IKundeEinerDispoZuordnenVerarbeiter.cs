/*
 * Processes KundeEinerDispoZuordnenUebergabeParameter into an Ergebnis; InitialisiereDbZugriff
 * supplies the IDbZugriff.
 */
using ElvoNex.Datenzugriff;

using GlobaleDefinitionen;

namespace Implementationen
{
	public interface IKundeEinerDispoZuordnenVerarbeiter
	{
        Ergebnis ErstelleFuer(ServerParameter serverParameter, KundeEinerDispoZuordnenUebergabeParameter uebergabeParameter);

		void InitialisiereDbZugriff(IDbZugriff dbzugriff);
	}
}
