/*
 * Plain IBuchungsparameter object carrying only the key pair KeyIvod and KeyIvok.
 */
namespace ElvoNex.Datenzugriff
{
    public class BuchungsparameterVerteileRechnungsrabatte : IBuchungsparameter
    {
        public int KeyIvod { get; set; }
        public short KeyIvok { get; set; }
    }
}
