/*
 * Maps one condition-group row for serialization and exposes it through the base type's Key and
 * Bezeichnung overrides.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Konditionsgruppe (Tabelle kond) mit ihrem Rabatt in Prozent.</summary>
    [DataContract]
    public class Kond : AbbildungBasis
    {
        [DataMember] public short kond_mandant { get; set; }
        [DataMember] public int kond_key_kond { get; set; }
        [DataMember] public string kond_kond { get; set; }
        [DataMember] public string kond_bez { get; set; }
        [DataMember] public decimal kond_rabatt { get; set; }
        [DataMember] public short kond_editor { get; set; }
        [DataMember] public DateTime? kond_editdat { get; set; }

        /// <summary>
        /// Returns the text code kond_kond, not the numeric kond_key_kond, so anything reading Key
        /// through the base type sees the code.
        /// </summary>
        public override string Key
        {
            get { return kond_kond; }
        }

        /// <summary>
        /// Returns kond_bez unchanged, which is null when it was never set.
        /// </summary>
        public override string Bezeichnung
        {
            get { return kond_bez; }
        }
    }
}
