/*
 * Plain parameter object with KeyIvod, KeyIvok and StringlisteKeyWezi, exposed through
 * IBuchungsparameterLoeseRechnungszuordnungenAuf.
 */
namespace ElvoNex.Datenzugriff
{
    public class BuchungsparameterLoeseRechnungszuordnungenAuf : IBuchungsparameterLoeseRechnungszuordnungenAuf
    {
        public int KeyIvod { get; set; }
        public short KeyIvok { get; set; }
        public string StringlisteKeyWezi { get; set; }
    }
}
