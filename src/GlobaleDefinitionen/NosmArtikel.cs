using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Ein Artikel einer Filiale in der NOS-Nachbestellung (abes mit Artikel, Hersteller und NOS-Lieferant), mit seinen VPE
    /// und den Mengen je Größe. Vorschlagsmenge und -wert sind die Summen über die Größen (im JSON der Liste mit dabei).
    /// </summary>
    [DataContract]
    public class NosmArtikel : AbbildungBasis
    {
        [DataMember] public short abes_mandant { get; set; }
        [DataMember] public int abes_key_fili { get; set; }
        [DataMember] public int abes_key_agru { get; set; }
        [DataMember] public byte abes_key_aaus { get; set; }
        [DataMember] public string agru_anr { get; set; }
        [DataMember] public string FormatierteArtikelNr { get; set; }
        [DataMember] public string fili_kurz { get; set; }
        [DataMember] public int fili_fili { get; set; }
        [DataMember] public int lief_key_lief { get; set; }
        [DataMember] public int? nosl_key_lief { get; set; }
        [DataMember] public bool nosm_vpe_aufrunden { get; set; }
        [DataMember] public decimal MBM { get; set; }
        [DataMember] public decimal MBW { get; set; }
        [DataMember] public int? agru_vpe1 { get; set; }
        [DataMember] public int? agru_vpe2 { get; set; }
        [DataMember] public int? agru_vpe3 { get; set; }
        [DataMember] public int? agru_vpe4 { get; set; }
        [DataMember] public int? agru_vpe5 { get; set; }
        [DataMember] public int? agru_vpe6 { get; set; }
        [DataMember] public IList<NosmBuchungsmenge> Buchungsmengen { get; set; }

        [JsonProperty]
        public int VorschlagMenge
        {
            get { return Buchungsmengen == null ? 0 : Buchungsmengen.Sum(x => x.Vorschlagsmenge); }
        }

        [JsonProperty]
        public decimal VorschlagEkNetto
        {
            get { return Buchungsmengen == null ? 0 : Buchungsmengen.Sum(x => x.Vorschlagsmenge * (x.arek_netto ?? 0)); }
        }

        /// <summary>Der bevorzugte (NOS-)Lieferant aus nosl, wenn gewünscht und vorhanden, sonst der Hersteller.</summary>
        public int ErmittleKeyLiefFuerBuchung(bool bevorzugteLieferant)
        {
            return bevorzugteLieferant && nosl_key_lief.HasValue && nosl_key_lief.Value > 0 ? nosl_key_lief.Value : lief_key_lief;
        }
    }
}
