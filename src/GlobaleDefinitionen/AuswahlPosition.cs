/*
 * Holds one line of a selection. Unlike Awal, its keys are non-nullable, and Menge and OffeneMenge
 * are ints where awal uses decimals.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Position einer Auswahl (eine awal-Zeile): ein ausgegebener Artikel oder eine Zahlung (Artikel 0, Groesse 255).</summary>
    [DataContract]
    public class AuswahlPosition
    {
        [DataMember] public int BonPosition { get; set; }
        [DataMember] public DateTime? AusgeliehenAm { get; set; }
        [DataMember] public DateTime? Rueckgabedatum { get; set; }
        [DataMember] public decimal VkWert { get; set; }
        [DataMember] public decimal VkSoll { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public bool AuswahlStatus { get; set; }
        [DataMember] public int OffeneMenge { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        /// <summary>
        /// Ausgewaehlt is a flag separate from AuswahlStatus, and this type holds no rule that
        /// links the two.
        /// </summary>
        [DataMember] public bool Ausgewaehlt { get; set; }
    }
}
