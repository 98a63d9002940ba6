using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Mehrwertsteuersatz ab einem Datum (Tabelle mwst).</summary>
    [DataContract]
    public class Mwst : AbbildungBasis
    {
        [DataMember] public int mwst_key_mwst { get; set; }
        [DataMember] public short mwst_key_mwkz { get; set; }
        [DataMember] public string mwst_land { get; set; }
        [DataMember] public decimal mwst_proz { get; set; }
        [DataMember] public DateTime mwst_ab { get; set; }

        /// <summary>Der Typ des Mehrwertsteuerkennzeichens (aus mwkz, keine Spalte von mwst).</summary>
        public short mwkz_mwst_typ { get; set; }
    }
}
