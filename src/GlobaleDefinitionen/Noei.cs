using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine NOS-Eigenschaft (Tabelle noei), die Artikeln in attr_noei_eigenschaft gegeben wird.</summary>
    [DataContract]
    public class Noei : AbbildungBasis
    {
        [DataMember] public short noei_mandant { get; set; }
        [DataMember] public int noei_key_noei { get; set; }
        [DataMember] public string noei_eigenschaft { get; set; }
    }
}
