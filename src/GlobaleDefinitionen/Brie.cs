/*
 * Holds one data row of an imported Standardbridge file as a serializable object: the raw line,
 * each parsed value, the keys that later checks resolve, a status byte and the collected error
 * text. The computed properties choose between alternative columns, and ErgaenzeFehlermeldung lets
 * several checks add messages to one field without losing earlier ones.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Zeile eines Standardbridge-Imports (Tabelle brie): die Werte der CSV-Zeile, die Schluessel, die die Pruefungen
    /// ermitteln, der Importstatus (<see cref="ImportStatus"/>) und die gesammelten Fehlermeldungen.
    /// </summary>
    [DataContract]
    public class Brie : AbbildungBasis
    {
        [DataMember] public int brie_key_brie { get; set; }
        /// <summary>
        /// Links the row to its file: it holds the brik_key_brik value of the Brik row the line
        /// came from.
        /// </summary>
        [DataMember] public int brie_key_brik { get; set; }
        [DataMember] public int brie_key_lief { get; set; }
        [DataMember] public int brie_key_agru { get; set; }
        /// <summary>
        /// Season key and season number are nullable, so a row can stay without a season.
        /// </summary>
        [DataMember] public int? brie_key_saison { get; set; }
        [DataMember] public int? brie_sais_sais { get; set; }
        /// <summary>
        /// Stored as a byte, like brik_importstatus, so only values from 0 to 255 fit.
        /// </summary>
        [DataMember] public byte brie_importstatus { get; set; }
        /// <summary>
        /// Written through ErgaenzeFehlermeldung; null or empty means no message has been recorded
        /// yet.
        /// </summary>
        [DataMember] public string brie_fehlermeldung { get; set; }
        [DataMember] public string brie_originalzeile { get; set; }
        /// <summary>
        /// Nullable decimal. When set, Hersteller formats it with "0", which drops decimal places,
        /// so a stored 1234.00 reads as "1234" rather than "1234.00", and a fractional part is
        /// rounded.
        /// </summary>
        [DataMember] public decimal? brie_hersteller_nr { get; set; }
        [DataMember] public string brie_hersteller_bez { get; set; }
        [DataMember] public string brie_hersteller_gln { get; set; }
        [DataMember] public string brie_anr { get; set; }
        [DataMember] public string brie_hersteller_anr { get; set; }
        [DataMember] public string brie_vedes_anr { get; set; }
        [DataMember] public string brie_modell { get; set; }
        [DataMember] public string brie_gg { get; set; }
        /// <summary>
        /// The gross purchase price is not nullable, while the net price, selling prices,
        /// recommended price and VAT rate are; a missing gross price therefore reads as 0.
        /// </summary>
        [DataMember] public decimal brie_ek_brutto { get; set; }
        [DataMember] public decimal? brie_ek_netto { get; set; }
        [DataMember] public decimal? brie_vk_soll { get; set; }
        [DataMember] public decimal? brie_vk_redu { get; set; }
        [DataMember] public decimal? brie_uvp { get; set; }
        [DataMember] public decimal? brie_mwst_proz { get; set; }
        [DataMember] public string brie_warengrp { get; set; }
        [DataMember] public string brie_bildname { get; set; }
        [DataMember] public int? brie_matchcode { get; set; }
        [DataMember] public string brie_groesse { get; set; }
        [DataMember] public string brie_grps_druck { get; set; }
        /// <summary>
        /// Nullable, so a size can come without an internal position.
        /// </summary>
        [DataMember] public int? brie_grps_int_pos { get; set; }
        [DataMember] public string brie_hersteller_gtin { get; set; }
        [DataMember] public string brie_etikettenbarcode { get; set; }
        /// <summary>
        /// The branch arrives as a nullable decimal and not as a branch key.
        /// </summary>
        [DataMember] public decimal? brie_filiale { get; set; }
        [DataMember] public int? brie_bestand { get; set; }
        /// <summary>
        /// A byte, like bpag_pos_ref and bpla_pos_ref.
        /// </summary>
        [DataMember] public byte brie_pos_ref { get; set; }
        /// <summary>
        /// An int, although Benu.benu_userid, the number stored as editor, is a short; every short
        /// value fits.
        /// </summary>
        [DataMember] public int brie_editor { get; set; }
        [DataMember] public System.DateTime? brie_editdat { get; set; }
        /// <summary>
        /// From here on, most attributes come as a code column followed by a bez column, for
        /// example brie_farb_farbe with brie_farb_bez.
        /// </summary>
        [DataMember] public string brie_weit_weite { get; set; }
        [DataMember] public string brie_weit_bez { get; set; }
        [DataMember] public string brie_erle_erlebnis { get; set; }
        [DataMember] public string brie_erle_bez { get; set; }
        [DataMember] public string brie_absa_absa { get; set; }
        [DataMember] public string brie_absa_bez { get; set; }
        [DataMember] public string brie_form_form { get; set; }
        [DataMember] public string brie_form_bez { get; set; }
        [DataMember] public string brie_sohl_sohle { get; set; }
        [DataMember] public string brie_sohl_bez { get; set; }
        [DataMember] public string brie_futt_futter { get; set; }
        [DataMember] public string brie_futt_bez { get; set; }
        [DataMember] public string brie_matr_matr { get; set; }
        [DataMember] public string brie_matr_bez { get; set; }
        [DataMember] public string brie_farb_farbe { get; set; }
        [DataMember] public string brie_farb_bez { get; set; }
        [DataMember] public string brie_saisonname { get; set; }
        [DataMember] public string brie_original_fabbez { get; set; }
        [DataMember] public string brie_original_matrbez { get; set; }
        [DataMember] public string brie_trmk_trademark { get; set; }
        [DataMember] public string brie_trmk_bez { get; set; }
        [DataMember] public string brie_stkz_stkz { get; set; }
        [DataMember] public string brie_stkz_bez { get; set; }
        [DataMember] public string brie_kond_kond { get; set; }
        [DataMember] public string brie_kond_bez { get; set; }
        /// <summary>
        /// The flags default to false when a row is created without them.
        /// </summary>
        [DataMember] public bool brie_festpreis { get; set; }
        [DataMember] public bool brie_kein_etikett { get; set; }
        [DataMember] public bool brie_sortiert { get; set; }
        [DataMember] public decimal? brie_min_bestellwert { get; set; }
        [DataMember] public int? brie_min_bestellmenge { get; set; }
        [DataMember] public string brie_ek_abwicklung { get; set; }
        [DataMember] public string brie_shoptext { get; set; }
        [DataMember] public bool brie_onlineartikel { get; set; }
        [DataMember] public string brie_etiketten_typ { get; set; }
        [DataMember] public string brie_werbemittel { get; set; }
        [DataMember] public string brie_serv_bez { get; set; }
        [DataMember] public string brie_serv_serv { get; set; }
        /// <summary>
        /// The resolved keys for serv, stkz and kond are nullable, so a row can keep its codes
        /// without a matching key.
        /// </summary>
        [DataMember] public int? brie_key_serv { get; set; }
        [DataMember] public int? brie_key_stkz { get; set; }
        [DataMember] public int? brie_key_kond { get; set; }
        [DataMember] public string brie_fedasrefgg { get; set; }
        [DataMember] public byte? brie_fedasherkunft { get; set; }
        [DataMember] public string brie_bemerkung { get; set; }
        [DataMember] public short brie_mandant { get; set; }
        /// <summary>
        /// A byte here, while BuchungAbgangFuerKundenretoure.KeyAaus and Bpar.bpar_key_aaus are
        /// shorts.
        /// </summary>
        [DataMember] public byte brie_key_aaus { get; set; }
        [DataMember] public string brie_selviro_anr { get; set; }

        /// <summary>Der Hersteller der Zeile: seine Nummer, sonst seine Bezeichnung.</summary>
        public string Hersteller
        {
            // If brie_hersteller_nr has no value, it falls back to brie_hersteller_bez, which may
            // itself be null.
            get { return brie_hersteller_nr.HasValue ? brie_hersteller_nr.Value.ToString("0") : brie_hersteller_bez; }
        }

        /// <summary>Die Artikelnummer der Zeile: die des Herstellers, sonst brie_anr.</summary>
        public string Artikelnummer
        {
            // IsNullOrWhiteSpace treats blanks as missing: with brie_hersteller_anr set to "  "
            // and brie_anr set to "A-1", the result is "A-1".
            get { return string.IsNullOrWhiteSpace(brie_hersteller_anr) ? brie_anr : brie_hersteller_anr; }
        }

        /// <summary>Die Groesse der Zeile: die eingegebene, sonst die Druckgroesse.</summary>
        public string Artikelgroesse
        {
            // Same rule for the size: a blank brie_groesse falls back to brie_grps_druck, so "  "
            // with "42" yields "42".
            get { return string.IsNullOrWhiteSpace(brie_groesse) ? brie_grps_druck : brie_groesse; }
        }

        /// <summary>Haengt die Meldung an die Fehlermeldungen der Zeile an (durch ein Leerzeichen getrennt).</summary>
        public void ErgaenzeFehlermeldung(string fehlermeldung)
        {
            // The first message on a null or empty field is stored alone, and later ones are
            // appended after one space, so "X" then "Y" gives "X Y". The text grows with every
            // call, and no length limit is applied here.
            brie_fehlermeldung = string.IsNullOrEmpty(brie_fehlermeldung) ? fehlermeldung : brie_fehlermeldung + " " + fehlermeldung;
        }
    }
}
