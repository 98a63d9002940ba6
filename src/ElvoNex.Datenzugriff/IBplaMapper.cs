/*
 * Adds a delete by order number that returns a FehlerObjekt.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBplaMapper : IDatenMapper<Bpla>
    {
        FehlerObjekt LoescheFuer(ServerParameter parameter, int bestellNummer);
    }
}
