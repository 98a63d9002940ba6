/*
 * Flat data contract that holds columns from two tables: pmak_ fields describe the promotion and
 * pmap_ fields one of its price rows.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine heute laufende Preisaktion (pmak) mit dem Aktionspreis einer Groesse und Filiale des Artikels (pmap).</summary>
    [DataContract]
    public class ArtikelAktion : AbbildungBasis
    {
        [DataMember] public int pmak_key_pmak { get; set; }
        [DataMember] public int? pmak_nummer { get; set; }
        [DataMember] public string pmak_bez { get; set; }
        [DataMember] public DateTime pmak_von { get; set; }
        [DataMember] public DateTime pmak_bis { get; set; }
        [DataMember] public short pmak_status { get; set; }
        [DataMember] public int pmap_key_fili { get; set; }
        [DataMember] public byte pmap_pos_ref { get; set; }
        /// <summary>
        /// pmap_vk_neu is a non-nullable decimal, so an unfilled instance reports 0 rather than no
        /// price.
        /// </summary>
        [DataMember] public decimal pmap_vk_neu { get; set; }
    }
}
