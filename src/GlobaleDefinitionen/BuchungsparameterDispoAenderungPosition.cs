/*
 * New prices for one branch and size (KeyFili, PosRef) of a BuchungsparameterDispoAenderung;
 * KeyPrak is nullable, all other values default to zero.
 */
namespace GlobaleDefinitionen
{
    public class BuchungsparameterDispoAenderungPosition
    {
        public int KeyFili { get; set; }
        public byte PosRef { get; set; }
        public decimal EkLief { get; set; }
        public decimal Kurs { get; set; }
        public decimal EkNetto { get; set; }
        public decimal EkBrutto { get; set; }
        public decimal EkKosten { get; set; }
        public decimal VkSollBrutto { get; set; }
        public int? KeyPrak { get; set; }
    }
}
