/*
 * Lade reads print defaults for a ServerParameter; Ermittle returns the DruckVorgabe for one
 * BuchungsVorgaenge value.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IDruckVorgabenBereitsteller
    {
        void Lade(ServerParameter parameter);
        DruckVorgabe Ermittle(BuchungsVorgaenge vorgang);
    }
}
