/*
 * Maps one assortment code row with numeric key, code, name and editor data, exposing the code and
 * the name through AbbildungBasis.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Sortimentskennzeichen (Tabelle stkz).</summary>
    [DataContract]
    public class Stkz : AbbildungBasis
    {
        [DataMember] public short stkz_mandant { get; set; }
        [DataMember] public int stkz_key_stkz { get; set; }
        [DataMember] public string stkz_stkz { get; set; }
        [DataMember] public string stkz_bez { get; set; }
        [DataMember] public short stkz_editor { get; set; }
        [DataMember] public DateTime? stkz_editdat { get; set; }

        /// <summary>
        /// Uses the text stkz_stkz, not the numeric stkz_key_stkz; for a row with key 12 and code
        /// "A", Key is "A".
        /// </summary>
        public override string Key
        {
            get { return stkz_stkz; }
        }

        public override string Bezeichnung
        {
            get { return stkz_bez; }
        }
    }
}
