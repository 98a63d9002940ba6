/*
 * Maps a row of table fili. The numeric key fili_key_fili is its Key, and the short name fili_kurz
 * its display name.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Filiale (Tabelle fili).</summary>
    [DataContract]
    public class Fili : AbbildungBasis
    {
        [DataMember] public short fili_mandant { get; set; }
        [DataMember] public int fili_key_fili { get; set; }
        /// <summary>
        /// A decimal branch number, separate from the int key fili_key_fili that Key uses.
        /// </summary>
        [DataMember] public decimal fili_fili { get; set; }
        [DataMember] public string fili_kurz { get; set; }
        [DataMember] public string fili_land { get; set; }
        [DataMember] public string fili_ilnummer { get; set; }
        /// <summary>
        /// Nullable; a null value means no date is stored.
        /// </summary>
        [DataMember] public DateTime? fili_deldat { get; set; }

        public override string Key
        {
            get { return fili_key_fili.ToString(); }
        }

        public override string Bezeichnung
        {
            get { return fili_kurz; }
        }
    }
}
