/*
 * Generic copy operation: takes an object of T and returns a T.
 */
namespace GlobaleDefinitionen
{
    public interface IObjektKopierer
    {
        T KopiereObjekt<T>(T objekt);
    }
}
