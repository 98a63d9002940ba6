/*
 * Data contract holding the US, UK and EU label sizes as text for one size position, identified by
 * mandant, article key, variant and size position.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Etikettgroessen US/UK/EU einer Groesse eines Artikels (Tabelle aetg).</summary>
    [DataContract]
    public class Aetg : AbbildungBasis
    {
        [DataMember] public short aetg_mandant { get; set; }
        [DataMember] public int aetg_key_agru { get; set; }
        [DataMember] public byte aetg_key_aaus { get; set; }
        [DataMember] public byte aetg_pos_ref { get; set; }
        [DataMember] public string aetg_groesse_us { get; set; }
        [DataMember] public string aetg_groesse_uk { get; set; }
        [DataMember] public string aetg_groesse_eu { get; set; }
        [DataMember] public short aetg_editor { get; set; }
        [DataMember] public DateTime? aetg_editdat { get; set; }
    }
}
