/*
 * Maps one shop image of an article variant with its picture number, rank and file name, and
 * exposes the file name as its Key.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Onlineshop-Bild einer Artikelausfuehrung (Tabelle shbi).</summary>
    [DataContract]
    public class Shbi : AbbildungBasis
    {
        [DataMember] public short shbi_mandant { get; set; }
        [DataMember] public int shbi_key_agru { get; set; }
        [DataMember] public byte shbi_key_aaus { get; set; }
        [DataMember] public byte shbi_bildnr { get; set; }
        [DataMember] public byte shbi_rang { get; set; }
        [DataMember] public string shbi_bildname { get; set; }
        [DataMember] public DateTime? shbi_editdat { get; set; }

        /// <summary>
        /// Key is null while no file name is set, and rows sharing a file name share a Key.
        /// </summary>
        public override string Key
        {
            get { return shbi_bildname; }
        }
    }
}
