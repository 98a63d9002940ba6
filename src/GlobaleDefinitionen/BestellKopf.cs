/*
 * Holds the head of one order letter: the raw bkop row next to separate fields for order number,
 * order reference, order date and supplier. BestellBrief reads BestellNr, AuftragsNr, BestelltAm
 * and LiefKurz from here.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der Kopf eines Bestellbriefs: der Auftrag (bkop) mit seinem Lieferanten (lief).</summary>
    [DataContract]
    public class BestellKopf : AbbildungBasis
    {
        [DataMember] public Bkop Bkop { get; set; }
        [DataMember] public int BestellNr { get; set; }
        [DataMember] public string AuftragsNr { get; set; }
        [DataMember] public DateTime? BestelltAm { get; set; }
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public decimal LiefLief { get; set; }
        [DataMember] public string LiefKurz { get; set; }
        [DataMember] public bool LieferantIstVereinigung { get; set; }
    }
}
