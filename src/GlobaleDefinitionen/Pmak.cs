/*
 * Holds one price-module action head for serialization, together with the von and bis dates as
 * first read, so a caller can tell whether the period was edited; SetzeStatus writes a
 * PmaAktionStatus into the byte status column.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Der Kopf einer Preismodul-Aktion (Tabelle pmak). Status: 0 neu, 5 mit Positionen gespeichert, 7 abgeschlossen.
    /// Von und Bis, wie sie gelesen wurden, stehen in OriginalPmakVon/-Bis; weichen sie ab, hat sich das Datum veraendert.
    /// </summary>
    [DataContract]
    public class Pmak : AbbildungBasis
    {
        [DataMember] public short pmak_mandant { get; set; }
        [DataMember] public int pmak_key_pmak { get; set; }
        [DataMember] public int pmak_nummer { get; set; }
        [DataMember] public string pmak_bez { get; set; }
        [DataMember] public DateTime pmak_von { get; set; }
        [DataMember] public DateTime? pmak_bis { get; set; }
        [DataMember] public byte pmak_status { get; set; }
        [DataMember] public byte pmak_artikelanzeige_gruppierung { get; set; }
        [DataMember] public bool pmak_alle_umsaetze_anzeigen { get; set; }
        [DataMember] public bool pmak_ohne_bestand_laden { get; set; }
        [DataMember] public string pmak_filter { get; set; }
        [DataMember] public DateTime? pmak_aq_zeitraum_von { get; set; }
        [DataMember] public DateTime? pmak_aq_zeitraum_bis { get; set; }
        [DataMember] public decimal? pmak_aq_von { get; set; }
        [DataMember] public decimal? pmak_aq_bis { get; set; }
        [DataMember] public decimal? pmak_profitability_von { get; set; }
        [DataMember] public decimal? pmak_profitability_bis { get; set; }
        [DataMember] public string pmak_memo { get; set; }

        /// <summary>
        /// These copies are plain data members that this class never syncs with pmak_von and
        /// pmak_bis; whoever loads the head must fill them, otherwise HatSichDasDatumVeraendert
        /// compares against DateTime.MinValue and null.
        /// </summary>
        [DataMember] public DateTime OriginalPmakVon { get; set; }
        [DataMember] public DateTime? OriginalPmakBis { get; set; }

        public bool HatSichDasDatumVeraendert
        {
            // The nullable comparison is lifted: two nulls count as equal, and null against a date
            // as different; with equal von and both bis null the result is false, and setting only
            // bis makes it true.
            get { return OriginalPmakVon != pmak_von || OriginalPmakBis != pmak_bis; }
        }

        /// <summary>
        /// The enum's underlying type is byte, so the cast keeps the value; Aenderungsauftrag
        /// stores 6.
        /// </summary>
        public void SetzeStatus(PmaAktionStatus status)
        {
            pmak_status = (byte)status;
        }

        public override string Key
        {
            get { return pmak_key_pmak.ToString(); }
        }

        public override string Bezeichnung
        {
            get { return pmak_bez; }
        }
    }
}
