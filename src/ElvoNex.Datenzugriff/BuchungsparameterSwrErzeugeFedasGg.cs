/*
 * Plain parameter object holding FedasGg, FedasRefGg and Herkunft for
 * IBuchungsparameterSwrErzeugeFedasGg.
 */
namespace ElvoNex.Datenzugriff
{
    public class BuchungsparameterSwrErzeugeFedasGg : IBuchungsparameterSwrErzeugeFedasGg
    {
        public string FedasGg { get; set; }
        public string FedasRefGg { get; set; }
        public byte Herkunft { get; set; }
    }
}
