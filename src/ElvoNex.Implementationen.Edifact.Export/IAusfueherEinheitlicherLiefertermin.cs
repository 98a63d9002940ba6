/*
 * Contract for running the uniform delivery date procedure for one order with the caller's server
 * parameters.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Edifact.Export
{
    public interface IAusfueherEinheitlicherLiefertermin
    {
        BuchungsergebnisEinheitlicherLiefertermin Execute(ServerParameter serverParameter, BuchungsparameterEinheitlicherLiefertermin parameter);
    }
}
