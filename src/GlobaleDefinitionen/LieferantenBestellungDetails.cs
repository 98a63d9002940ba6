using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Ein Auftrag (Sortiment bzw. freie Groessen) eines Lieferanten, aus dem noch storniert werden kann: die Auswahl,
    /// die der Benutzer bekommt, wenn ein Dispo minus nicht eindeutig einem Auftrag zuzuordnen ist.
    /// </summary>
    [DataContract]
    public class LieferantenBestellungDetails : AbbildungBasis
    {
        /// <summary>
        /// 0 means no own value, so the getter falls back to bpag_bestnr.
        /// </summary>
        private int _BkopBestnr;

        [DataMember] public int bpag_key_agru { get; set; }
        [DataMember] public byte bpag_key_aaus { get; set; }
        [DataMember] public int bpag_key_fili { get; set; }
        [DataMember] public int bpag_bestnr { get; set; }
        [DataMember] public short bpag_lfd_nr { get; set; }

        /// <summary>Die Bestellnummer des Auftrags; ohne eigenen Wert die von bpag_bestnr.</summary>
        [DataMember]
        public int bkop_bestnr
        {
            // Example: with no own value and bpag_bestnr 4711, this returns 4711. Setting 0
            // restores the fallback. Because the getter is serialized, a receiver gets 4711 as its
            // own value.
            get { return _BkopBestnr != 0 ? _BkopBestnr : bpag_bestnr; }
            set { _BkopBestnr = value; }
        }

        [DataMember] public string bkop_Auftragsnr { get; set; }
        [DataMember] public int bkop_key_lief { get; set; }
        [DataMember] public string fili_kurz { get; set; }
        [DataMember] public string Lieferant { get; set; }
        [DataMember] public string bpar_fs_eannr { get; set; }
        [DataMember] public DateTime? bpar_liefzeit { get; set; }
        [DataMember] public string Sortiment { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public int Buchungsmenge { get; set; }
        [DataMember] public decimal Ek_brutto { get; set; }
        [DataMember] public decimal EK_Netto { get; set; }
        [DataMember] public decimal VK_Wert { get; set; }
        [DataMember] public string aaus_bild_name { get; set; }
        [DataMember] public byte[] Bild { get; set; }
        [DataMember] public decimal MengeOffen { get; set; }
        [DataMember] public decimal Rabatt { get; set; }
        [DataMember] public ArtikelSortiment DispoSortiment { get; set; }
    }
}
