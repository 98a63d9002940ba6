/*
 * Carries one article variant, identified by article key and variant key, with its NOS active flag
 * and the NOS property text taken from noei.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>NOS-Eigenschaft und NOS-Kennzeichen einer Ausfuehrung (aaus mit attr).</summary>
    [DataContract]
    public class NosEigenschaft : AbbildungBasis
    {
        [DataMember] public int agru_key_agru { get; set; }
        [DataMember] public byte aaus_key_aaus { get; set; }
        [DataMember] public bool aaus_NOS_Aktiv { get; set; }
        [DataMember] public string noei_eigenschaft { get; set; }
    }
}
