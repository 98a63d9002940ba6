/*
 * Carries one looked-up article as a data contract: article keys and size position, barcodes,
 * number, description, colour, size, storage place, maker, three sale prices, image name and raw
 * image bytes.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Artikel (Ausfuehrung und Groesse), wie ihn die IPOS-Handhelds und die EP-Anzeige nachschlagen.</summary>
    [DataContract]
    public class EpArtikel : AbbildungBasis
    {
        [DataMember] public int KeyAgru { get; set; }
        /// <summary>
        /// KeyAaus and PosRef are short here, unlike the byte fields of the booking classes.
        /// </summary>
        [DataMember] public short KeyAaus { get; set; }
        [DataMember] public short PosRef { get; set; }
        [DataMember] public string Barcode { get; set; }
        [DataMember] public string Etikettenbarcode { get; set; }
        [DataMember] public string Artikelnummer { get; set; }
        [DataMember] public string Artikelbezeichnung { get; set; }
        [DataMember] public string Farbe { get; set; }
        [DataMember] public string Groesse { get; set; }
        [DataMember] public string Lagerplatz { get; set; }
        [DataMember] public string Hersteller { get; set; }
        [DataMember] public decimal VkSoll { get; set; }
        [DataMember] public decimal VkRedu { get; set; }
        [DataMember] public decimal VkEmpf { get; set; }
        [DataMember] public string Bildname { get; set; }
        [DataMember] public byte[] Bild { get; set; }

        /// <summary>Ein gefundener Artikel hat einen Artikelschluessel.</summary>
        public bool IstGueltig()
        {
            // A zero or negative key fails, so a default instance with no fields set counts as not
            // found.
            return KeyAgru > 0;
        }
    }
}
