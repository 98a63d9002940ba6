/*
 * Runs the booking that releases invoice assignments and returns its result. It has no
 * initialisation method.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAusfuehrerLoeseRechnungszuordnungenAuf
    {
        BuchungsergebnisLoeseRechnungszuordnungenAuf Execute(ServerParameter serverParameter, IBuchungsparameterLoeseRechnungszuordnungenAuf parameter);
    }
}
