/*
 * Plain IBuchungsparameter object: the key pair KeyIvod and KeyIvok plus the RabatteInArtikel
 * flag.
 */
namespace ElvoNex.Datenzugriff
{
    public class BuchungsparameterUebernehmeRechnungspreise : IBuchungsparameter
    {
        public int KeyIvod { get; set; }
        public short KeyIvok { get; set; }
        public bool RabatteInArtikel { get; set; }
    }
}
