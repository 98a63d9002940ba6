/*
 * IBuchungsparameter without behaviour, holding only the key pair KeyIvod and KeyIvok.
 */
namespace ElvoNex.Datenzugriff
{
    public class BuchungsparameterWeiseWareneingaengeZu : IBuchungsparameter
    {
        public int KeyIvod { get; set; }
        public short KeyIvok { get; set; }
    }
}
