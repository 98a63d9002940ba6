using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBrieCsvExportMapper
    {
        /// <summary>
        /// Returns its findings as a FehlerObjekt; keyBrik selects the import and
        /// csvDateinameMitPfad the file.
        /// </summary>
        FehlerObjekt ErmittleFehlerhaftImportierteDaten(ServerParameter serverParameter, int keyBrik, string csvDateinameMitPfad);
    }
}
