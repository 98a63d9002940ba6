/*
 * Runs the booking that creates a FEDAS size range and returns its Buchungsergebnis.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAusfuehrerSwrErzeugeFedasGg
    {
        BuchungsergebnisSwrErzeugeFedasGg Execute(ServerParameter serverParameter, IBuchungsparameterSwrErzeugeFedasGg parameter);
    }
}
