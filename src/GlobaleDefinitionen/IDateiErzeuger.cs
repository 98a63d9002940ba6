/*
 * Writes a byte array to a file given by its full path.
 */
namespace GlobaleDefinitionen
{
    public interface IDateiErzeuger
    {
        void SchreibeDatenInDatei(string dateinameMitPfad, byte[] daten);
    }
}
