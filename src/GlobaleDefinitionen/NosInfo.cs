/*
 * Serializable NOS state of one article variant for one supplier. The supplier's own NOS flag is
 * kept next to the variant's active, auto-active and no-start-process flags.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der NOS-Stand eines Artikels beim Lieferanten.</summary>
    [DataContract]
    public class NosInfo
    {
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public string Lieferant { get; set; }
        /// <summary>
        /// This flag belongs to the supplier and is separate from NosAktiv, which belongs to the
        /// variant.
        /// </summary>
        [DataMember] public bool IstDerLieferantNosAktiv { get; set; }
        [DataMember] public bool NosAktiv { get; set; }
        [DataMember] public bool NosAutoAktiv { get; set; }
        [DataMember] public bool OhneStartVorgang { get; set; }
    }
}
