/*
 * Holds one sale as a data contract: article version, branch, size, quantity, VkAkt and VkIst,
 * date, person, customer, RedGru, editor, currency and reference.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Verkauf (MDE): Abgang der Menge aus dem Bestand der Filiale.</summary>
    [DataContract]
    public class BuchungVerkauf : IBuchung
    {
        /// <summary>
        /// Parameter lacks DataMember, so it is not serialized and is null on a deserialized
        /// instance.
        /// </summary>
        public ServerParameter Parameter { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public decimal VkAkt { get; set; }
        [DataMember] public decimal VkIst { get; set; }
        [DataMember] public DateTime BuchDatum { get; set; }
        [DataMember] public int KeyPers { get; set; }
        [DataMember] public int KeyKund { get; set; }
        [DataMember] public string RedGru { get; set; }
        [DataMember] public short Editor { get; set; }
        [DataMember] public string Waehrung { get; set; }
        [DataMember] public string Referenz { get; set; }
    }
}
