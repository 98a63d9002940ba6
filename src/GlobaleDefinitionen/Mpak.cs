/*
 * Holds the header row of a marketplace price action and detects whether its validity dates were
 * edited. mpak_von and mpak_bis are the editable values, while OriginalMpakVon and OriginalMpakBis
 * keep the values it was given. HatSichDasDatumVeraendert compares the two pairs, so the originals
 * must be filled together with the dates; otherwise a header counts as changed whenever mpak_von
 * differs from the default DateTime. Nos exposes the stored byte mpak_nos as the MpakNos enum.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Der Kopf einer Marktplatzpreis-Aktion (Tabelle mpak). Status (KalkulationsStatus): 0 neu, 5 Positionen kalkuliert,
    /// 7 Marktplatzpreise uebernommen. Von und Bis, wie sie gelesen wurden, stehen in OriginalMpakVon/-Bis.
    /// </summary>
    [DataContract]
    public class Mpak : AbbildungBasis
    {
        [DataMember] public short mpak_mandant { get; set; }
        [DataMember] public int mpak_key_mpak { get; set; }
        [DataMember] public int mpak_nummer { get; set; }
        [DataMember] public DateTime mpak_von { get; set; }
        [DataMember] public DateTime? mpak_bis { get; set; }
        [DataMember] public byte mpak_status { get; set; }
        [DataMember] public string mpak_filter { get; set; }
        [DataMember] public byte mpak_nos { get; set; }
        [DataMember] public bool mpak_ohne_bestand_laden { get; set; }
        [DataMember] public bool mpak_aktive_artikel_in_mapl { get; set; }
        [DataMember] public DateTime? mpak_zeitraum_von { get; set; }
        [DataMember] public DateTime? mpak_zeitraum_bis { get; set; }
        [DataMember] public decimal? mpak_aq_von { get; set; }
        [DataMember] public decimal? mpak_aq_bis { get; set; }
        [DataMember] public decimal? mpak_profitability_von { get; set; }
        [DataMember] public decimal? mpak_profitability_bis { get; set; }
        [DataMember] public DateTime? mpak_uebernahmedatum { get; set; }

        /// <summary>
        /// These are serialized alongside the editable dates, so the change check still works after
        /// the object has crossed a data-contract boundary.
        /// </summary>
        [DataMember] public DateTime OriginalMpakVon { get; set; }
        [DataMember] public DateTime? OriginalMpakBis { get; set; }

        /// <summary>Welche Artikel nach ihrem NOS-Kennzeichen (aaus_nos_aktiv) in die Aktion kommen; steht in mpak_nos.</summary>
        public MpakNos Nos
        {
            // The cast does no range check: a stored byte other than 0, 1 or 2 yields an MpakNos
            // value that matches none of the named members.
            get { return (MpakNos)mpak_nos; }
            set { mpak_nos = (byte)value; }
        }

        public bool HatSichDasDatumVeraendert
        {
            // Nullable comparison: a null end date equals only a null original. Example: if the
            // original end was open and the end is now set to a date, the result is true, even
            // when the start is unchanged.
            get { return OriginalMpakVon != mpak_von || OriginalMpakBis != mpak_bis; }
        }

        public override string Key
        {
            // The key uses the current culture's ToString, whereas Mkto formats its key with the
            // invariant culture.
            get { return mpak_key_mpak.ToString(); }
        }
    }
}
