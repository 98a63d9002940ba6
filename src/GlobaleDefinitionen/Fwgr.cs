/*
 * Maps a row of table fwgr, linking a FEDAS code to a product group per tenant.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Warengruppe zu einem FEDAS-Code (Tabelle fwgr).</summary>
    [DataContract]
    public class Fwgr : AbbildungBasis
    {
        [DataMember] public short fwgr_mandant { get; set; }
        [DataMember] public string fwgr_fedas { get; set; }
        [DataMember] public string fwgr_warengrp { get; set; }
    }
}
