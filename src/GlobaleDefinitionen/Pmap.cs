using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Position einer Preismodul-Aktion (Tabelle pmap): der neue Preis fuer eine Preiszeile (Groesse ab pmap_pos_ref,
    /// Filiale pmap_key_fili, 0 alle) eines Artikels. pmap_key_pmap zaehlt je Aktion.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PreismodulArtikel))]
    public class Pmap : AbbildungBasis
    {
        [DataMember] public short pmap_mandant { get; set; }
        [DataMember] public int pmap_key_pmak { get; set; }
        [DataMember] public int pmap_key_pmap { get; set; }
        [DataMember] public int pmap_key_agru { get; set; }
        [DataMember] public short pmap_key_aaus { get; set; }
        [DataMember] public short pmap_pos_ref { get; set; }
        [DataMember] public int pmap_key_fili { get; set; }
        [DataMember] public decimal pmap_vk_neu { get; set; }
        [DataMember] public decimal pmap_kalkulation_neu { get; set; }
        [DataMember] public bool pmap_reduziert { get; set; }
        [DataMember] public short pmap_editor { get; set; }
        [DataMember] public DateTime? pmap_editdat { get; set; }
        [DataMember] public DateTime? pmap_deldat { get; set; }
        [DataMember] public short? pmap_deleditor { get; set; }

        public override string Key
        {
            get { return pmap_key_pmap.ToString(); }
        }
    }
}
