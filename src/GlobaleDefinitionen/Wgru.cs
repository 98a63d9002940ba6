/*
 * Serializable record of one wgru row whose AbbildungBasis Key and Bezeichnung are served from
 * wgru_warengrp and wgru_bez; every other column is a plain DataMember property.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Warengruppe (wgru_fedas: die FEDAS-Nummer, zu der sie gehoert) (Tabelle wgru).</summary>
    [DataContract]
    public class Wgru : AbbildungBasis
    {
        [DataMember] public short wgru_mandant { get; set; }
        [DataMember] public string wgru_warengrp { get; set; }
        [DataMember] public string wgru_bez { get; set; }
        [DataMember] public string wgru_fedas { get; set; }
        [DataMember] public string wgru_kurz { get; set; }
        [DataMember] public string wgru_kurz_kasse { get; set; }
        [DataMember] public string wgru_prlg { get; set; }
        [DataMember] public string wgru_datev_kost1 { get; set; }
        [DataMember] public string wgru_datev_kost2 { get; set; }
        [DataMember] public string wgru_risiko { get; set; }
        [DataMember] public short wgru_key_mwkz { get; set; }
        [DataMember] public short wgru_editor { get; set; }
        /// <summary>
        /// wgru_editdat is nullable, so a row without an edit date reads back as null rather than
        /// DateTime.MinValue.
        /// </summary>
        [DataMember] public System.DateTime? wgru_editdat { get; set; }

        /// <summary>
        /// Key is wgru_warengrp alone, without wgru_mandant, so equal codes of different mandants
        /// give equal keys.
        /// </summary>
        public override string Key
        {
            get { return wgru_warengrp; }
        }

        public override string Bezeichnung
        {
            get { return wgru_bez; }
        }
    }
}
