/*
 * Contract that turns one row object of type T into one text line.
 */
namespace ElvoNex.Tools.CsvExport
{
    public interface ICsvExportSatzErsteller<T>
    {
        string ErstelleZeileAus(T zeile);
    }
}
