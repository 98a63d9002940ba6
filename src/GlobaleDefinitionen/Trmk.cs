/*
 * Maps one trademark row and exposes trmk_trademark as Key and trmk_bez as Bezeichnung;
 * RetourenUebersicht carries the same trmk_trademark text for display.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Handelsmarke (Tabelle trmk).</summary>
    [DataContract]
    public class Trmk : AbbildungBasis
    {
        [DataMember] public short trmk_mandant { get; set; }
        [DataMember] public string trmk_trademark { get; set; }
        [DataMember] public string trmk_bez { get; set; }
        [DataMember] public short trmk_editor { get; set; }
        [DataMember] public DateTime? trmk_editdat { get; set; }

        public override string Key
        {
            get { return trmk_trademark; }
        }

        /// <summary>
        /// Bezeichnung is null whenever trmk_bez is unset; it does not fall back to the key.
        /// </summary>
        public override string Bezeichnung
        {
            get { return trmk_bez; }
        }
    }
}
