/*
 * Builds a dictionary mapping each BuchungsVorgaenge value to a DruckVorgabe.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IDruckVorgabenFabrik
    {
        Dictionary<BuchungsVorgaenge, DruckVorgabe> Erstelle(ServerParameter parameter);
    }
}
