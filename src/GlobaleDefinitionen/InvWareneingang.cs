/*
 * Maps one goods-receipt package (KeyWkop/KeyWpar) for invoice control, with its KeyAgru,
 * supplier, date and sizes in Groessen.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Paket (wpar) eines Wareneingangs (wkop) in der Rechnungskontrolle, mit seinen Groessen (wpag).</summary>
    [DataContract]
    public class InvWareneingang : IInvPositionsBasis
    {
        /// <summary>
        /// Groessen starts empty for local use. DataContractSerializer skips constructors, so a
        /// received instance has only the list sent with it.
        /// </summary>
        public InvWareneingang()
        {
            Groessen = new List<InvGroesse>();
        }

        [DataMember] public int KeyWkop { get; set; }
        [DataMember] public int KeyWpar { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public DateTime Wareneingangsdatum { get; set; }
        [DataMember] public int KeyLief { get; set; }
        /// <summary>
        /// KeyFili is nullable here, unlike InvRechnungsposition.KeyFili, so a receipt can come
        /// without a branch.
        /// </summary>
        [DataMember] public int? KeyFili { get; set; }
        [DataMember] public string WkopBeig { get; set; }
        [DataMember] public string AgruWarengrp { get; set; }
        /// <summary>
        /// AgruKeySaison is a nullable short, while InvFilterParameter.KeySaison is an int.
        /// </summary>
        [DataMember] public short? AgruKeySaison { get; set; }
        [DataMember] public List<InvGroesse> Groessen { get; set; }
        [DataMember] public string Sortiment { get; set; }
        [DataMember] public string RibbonSortiment { get; set; }
    }
}
