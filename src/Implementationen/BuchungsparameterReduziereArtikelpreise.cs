/*
 * Settable parameters for reducing article prices: an optional KeyPrak, a discount and
 * ListeKeyAgru held as text.
 */
namespace Implementationen
{
    public class BuchungsparameterReduziereArtikelpreise : IBuchungsparameterReduziereArtikelpreise
    {
        public int? KeyPrak { get; set; }
        public decimal Rabatt { get; set; }
        public string ListeKeyAgru { get; set; }
    }
}
