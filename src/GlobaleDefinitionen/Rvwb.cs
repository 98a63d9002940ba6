/*
 * Holds one saved return document row for transport over the data contract. It stores the return
 * type, supplier key with address type, sender, print date and print mode of the document,
 * together with editor data.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein gespeicherter Retourenbeleg (Tabelle rvwb); sein Schluessel ist die Retourennummer.</summary>
    [DataContract]
    public class Rvwb : AbbildungBasis
    {
        [DataMember] public short rvwb_mandant { get; set; }
        [DataMember] public int rvwb_key_rvwb { get; set; }
        [DataMember] public byte rvwb_retourenart { get; set; }
        [DataMember] public DateTime rvwb_druckdatum { get; set; }
        /// <summary>
        /// Stores a RetourenDruckart as a byte, e.g. 2 for Sammeldruck or 4 for
        /// KundenanschreibenWithLogo.
        /// </summary>
        [DataMember] public byte rvwb_druckart { get; set; }
        [DataMember] public int rvwb_key_lief { get; set; }
        [DataMember] public short rvwb_lief_ansart { get; set; }
        [DataMember] public int rvwb_key_absender { get; set; }
        [DataMember] public bool rvwb_filialweise { get; set; }
        [DataMember] public string rvwb_retourennummer { get; set; }
        [DataMember] public short rvwb_editor { get; set; }
        [DataMember] public DateTime? rvwb_editdat { get; set; }
    }
}
