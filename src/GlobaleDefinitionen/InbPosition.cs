/*
 * Extends the kabp position with import context and display fields for reworking an imported
 * receipt, and carries all kabp columns as well. Mandant has no DataMember of its own: it reads
 * and writes kabp_mandant, so its value crosses the wire through that base member.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine aus imda zerlegte Kassenbonposition eines Kassenimports, die nachbearbeitet wird.</summary>
    [DataContract]
    public class InbPosition : Kabp
    {
        /// <summary>Der Importtyp des imda-Satzes (InbImportTyp).</summary>
        [DataMember] public byte ImportTyp { get; set; }
        /// <summary>
        /// Nullable, so a missing amount stays null and is not taken as zero.
        /// </summary>
        [DataMember] public decimal? ReduBetragBrutto { get; set; }
        [DataMember] public string Aktion { get; set; }
        /// <summary>
        /// KeyKund and KundKund are nullable, so a position may carry no customer at all.
        /// </summary>
        [DataMember] public int? KeyKund { get; set; }
        /// <summary>Der Mandant des imda-Satzes, gespeichert als kabp_mandant.</summary>
        public short Mandant { get { return kabp_mandant; } set { kabp_mandant = value; } }
        [DataMember] public int ImportNr { get; set; }
        [DataMember] public int SatzNr { get; set; }
        /// <summary>
        /// BereitsKorrigiert is a plain bool and is false for a new instance.
        /// </summary>
        [DataMember] public bool BereitsKorrigiert { get; set; }
        [DataMember] public string Vorgang { get; set; }
        [DataMember] public string Referenz { get; set; }
        /// <summary>
        /// FiliFili and PersPers are non-nullable decimals, zero when unset, while KundKund below
        /// is nullable.
        /// </summary>
        [DataMember] public decimal FiliFili { get; set; }
        [DataMember] public string FiliKurz { get; set; }
        [DataMember] public decimal PersPers { get; set; }
        [DataMember] public string PersKurz { get; set; }
        [DataMember] public string KassBez { get; set; }
        [DataMember] public decimal? KundKund { get; set; }
        [DataMember] public string KundKurz { get; set; }
        /// <summary>
        /// KeyMwkz is a nullable short key, and MwSt beside it is held as text, not as a number.
        /// </summary>
        [DataMember] public short? KeyMwkz { get; set; }
        [DataMember] public string MwSt { get; set; }
    }
}
