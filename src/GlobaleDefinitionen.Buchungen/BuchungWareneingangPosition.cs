/*
 * Settable implementation of IBuchungWareneingangPosition without serialization attributes;
 * quantity and prices are decimal, and BestNr and LfdNr are int, unlike the short LfdNr of
 * BuchungDispoEkKonditionen.
 */
namespace GlobaleDefinitionen.Buchungen
{
    public class BuchungWareneingangPosition : IBuchungWareneingangPosition
    {
        public int KeyFili { get; set; }
        public byte PosRef { get; set; }
        public int BestNr { get; set; }
        public int LfdNr { get; set; }
        public int? KeyFiliBst { get; set; }
        public decimal Menge { get; set; }
        public decimal EkNetto { get; set; }
        public decimal EkBrutto { get; set; }
        public decimal VkAkt { get; set; }
        public decimal VkSoll { get; set; }
        public decimal EkKosten { get; set; }
        public int KeyDadk { get; set; }
        public int KeyDadp { get; set; }
        public int KeyWpag { get; set; }
        /// <summary>
        /// KeyVert is nullable, so a position can exist without a Verteilung key.
        /// </summary>
        public int? KeyVert { get; set; }
        public int KeyAkez { get; set; }
    }
}
