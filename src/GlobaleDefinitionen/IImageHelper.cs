/*
 * Reads an image file into bytes, given either a full path or a path plus a name.
 */
namespace GlobaleDefinitionen
{
    public interface IImageHelper
    {
        byte[] ReadImageFile(string dateinameMitPfad);
        byte[] ReadImageFile(string pfad, string dateiname);
    }
}
