/*
 * Holds one row of editable values from the agru_, aaus_ and attr_ columns as a serializable
 * DataContract. Value-type fields always carry a value, while nullable fields and strings can be
 * empty. Yes/no values are wrapped in MasBoolWert, which is declared at the end of the file, and
 * the marketplaces travel along in Marktplaetze.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Zeile der MAS-Merkmalsbearbeitung: die bearbeitbaren Merkmale einer Artikelausfuehrung (agru, aaus, attr) und ihre Marktplaetze.</summary>
    [DataContract]
    public class MasArtikelUebersicht : AbbildungBasis
    {
        /// <summary>
        /// This starts the agru_ block; agru_key_agru and agru_key_lief are plain ints, while
        /// agru_key_lief_bevorzugt is int? and can be null.
        /// </summary>
        [DataMember] public int agru_key_agru { get; set; }
        [DataMember] public string agru_anr { get; set; }
        [DataMember] public string agru_libez { get; set; }
        [DataMember] public string agru_fedas { get; set; }
        [DataMember] public string agru_warengrp { get; set; }
        /// <summary>
        /// A nullable short, so agru_valuta can stay empty, which a plain 0 could not express.
        /// </summary>
        [DataMember] public short? agru_valuta { get; set; }
        [DataMember] public string agru_ursprungsland { get; set; }
        [DataMember] public string agru_trademark { get; set; }
        /// <summary>
        /// Each MasBoolWert property is a class reference, so it has three states: null, Wert
        /// false, or Wert true; a plain bool has only two.
        /// </summary>
        [DataMember] public MasBoolWert agru_schaufensterartikel { get; set; }
        [DataMember] public string agru_risiko { get; set; }
        [DataMember] public string agru_memo { get; set; }
        /// <summary>
        /// agru_key_saison is a short and agru_jzkz is a byte, both non-nullable, so they read 0
        /// when unset.
        /// </summary>
        [DataMember] public short agru_key_saison { get; set; }
        [DataMember] public int? agru_key_lief_bevorzugt { get; set; }
        [DataMember] public int agru_key_lief { get; set; }
        [DataMember] public byte agru_jzkz { get; set; }
        [DataMember] public string agru_gg { get; set; }
        [DataMember] public string agru_fkat { get; set; }
        [DataMember] public string agru_ferl { get; set; }
        [DataMember] public string agru_fhpt { get; set; }
        [DataMember] public string agru_funt { get; set; }
        [DataMember] public string agru_erlebnis { get; set; }
        [DataMember] public MasBoolWert agru_edi_artikel { get; set; }
        [DataMember] public string agru_branche { get; set; }
        /// <summary>
        /// This starts the aaus_ block; aaus_key_aaus is a byte from 0 to 255 and, together with
        /// agru_key_agru, picks the variant.
        /// </summary>
        [DataMember] public byte aaus_key_aaus { get; set; }
        [DataMember] public string aaus_absa { get; set; }
        /// <summary>
        /// aaus_abschlag is decimal?, so null is distinct from an explicit 0.
        /// </summary>
        [DataMember] public decimal? aaus_abschlag { get; set; }
        [DataMember] public string aaus_bild_name { get; set; }
        [DataMember] public string aaus_eigenschaft1 { get; set; }
        [DataMember] public string aaus_eigenschaft2 { get; set; }
        [DataMember] public string aaus_farbe { get; set; }
        [DataMember] public string aaus_form { get; set; }
        [DataMember] public string aaus_futter { get; set; }
        [DataMember] public string aaus_katalognr { get; set; }
        [DataMember] public string aaus_lagernum { get; set; }
        [DataMember] public string aaus_lagerplatz { get; set; }
        [DataMember] public string aaus_lianr { get; set; }
        [DataMember] public string aaus_matr { get; set; }
        /// <summary>
        /// aaus_max_index and aaus_min_index are byte?, each either null or 0 to 255; nothing here
        /// checks that min stays at or below max.
        /// </summary>
        [DataMember] public byte? aaus_max_index { get; set; }
        [DataMember] public byte? aaus_min_index { get; set; }
        [DataMember] public MasBoolWert aaus_NOS_Aktiv { get; set; }
        [DataMember] public MasBoolWert aaus_onlineartikel { get; set; }
        [DataMember] public string aaus_post_it { get; set; }
        [DataMember] public string aaus_sohle { get; set; }
        [DataMember] public string aaus_weite { get; set; }
        /// <summary>
        /// This starts the attr_ block, in which every numeric field is a nullable int, so each can
        /// be left empty independently.
        /// </summary>
        [DataMember] public int? attr_bestand_demo { get; set; }
        [DataMember] public int? attr_bild_id { get; set; }
        [DataMember] public string attr_ek_abwicklung { get; set; }
        [DataMember] public string attr_eveinheit { get; set; }
        [DataMember] public MasBoolWert attr_export_schuhe24 { get; set; }
        [DataMember] public string attr_farb_bez { get; set; }
        [DataMember] public string attr_farb_eas { get; set; }
        [DataMember] public int? attr_farb_id { get; set; }
        [DataMember] public MasBoolWert attr_festpreis { get; set; }
        [DataMember] public MasBoolWert attr_kassen_service { get; set; }
        [DataMember] public string attr_masse { get; set; }
        [DataMember] public MasBoolWert attr_ohne_bestand { get; set; }
        [DataMember] public int? attr_geschlecht { get; set; }
        [DataMember] public MasBoolWert attr_grosshandel { get; set; }
        [DataMember] public string attr_herst_artnr { get; set; }
        [DataMember] public string attr_katalog_bez { get; set; }
        [DataMember] public MasBoolWert attr_kein_etikett { get; set; }
        /// <summary>
        /// The attr_key_ fields from attr_key_anla to attr_key_wass are int? keys that stay null
        /// when no reference is set.
        /// </summary>
        [DataMember] public int? attr_key_anla { get; set; }
        [DataMember] public int? attr_key_brei { get; set; }
        [DataMember] public int? attr_key_einl { get; set; }
        [DataMember] public int? attr_key_hoch { get; set; }
        [DataMember] public int? attr_key_kond { get; set; }
        [DataMember] public int? attr_key_naen { get; set; }
        [DataMember] public int? attr_key_nama { get; set; }
        [DataMember] public int? attr_key_napl { get; set; }
        [DataMember] public int? attr_key_napr { get; set; }
        [DataMember] public int? attr_key_nave { get; set; }
        [DataMember] public int? attr_key_okat { get; set; }
        [DataMember] public int? attr_key_omat { get; set; }
        [DataMember] public int? attr_key_ofar { get; set; }
        [DataMember] public int? attr_key_serv { get; set; }
        [DataMember] public int? attr_key_stkz { get; set; }
        [DataMember] public int? attr_key_tief { get; set; }
        [DataMember] public int? attr_key_vart { get; set; }
        [DataMember] public int? attr_key_wass { get; set; }
        [DataMember] public string attr_lief_artnr { get; set; }
        [DataMember] public string attr_lieferzeit { get; set; }
        [DataMember] public string attr_matr_bez { get; set; }
        [DataMember] public int? attr_matr_id { get; set; }
        [DataMember] public string attr_noei_eigenschaft { get; set; }
        [DataMember] public MasBoolWert attr_nos_faehig { get; set; }
        [DataMember] public string attr_oeas { get; set; }
        [DataMember] public string attr_ofedas { get; set; }
        [DataMember] public MasBoolWert attr_oss { get; set; }
        [DataMember] public MasBoolWert attr_prospekt { get; set; }
        [DataMember] public MasBoolWert attr_schopfair24 { get; set; }
        [DataMember] public MasBoolWert attr_sortiert { get; set; }
        [DataMember] public MasBoolWert attr_tls { get; set; }
        [DataMember] public string attr_vland { get; set; }
        [DataMember] public string attr_vedes_lieferantenanr { get; set; }
        [DataMember] public string attr_verschluss { get; set; }
        [DataMember] public string attr_vertriebsstatus { get; set; }
        [DataMember] public MasBoolWert attr_wasserdicht { get; set; }
        [DataMember] public MasBoolWert attr_wechselfussbett { get; set; }
        [DataMember] public string attr_weite_bez { get; set; }
        [DataMember] public int? attr_weite_id { get; set; }
        [DataMember] public MasBoolWert attr_werbeartikel { get; set; }
        [DataMember] public string attr_werbemittel { get; set; }
        [DataMember] public string attr_wwsident { get; set; }
        [DataMember] public MasBoolWert attr_zugabe { get; set; }
        [DataMember] public MasBoolWert attr_zugabefaehig { get; set; }
        /// <summary>
        /// Its type is referenced by fully qualified name from a namespace other than this file's;
        /// like the other reference properties, it is null until assigned.
        /// </summary>
        [DataMember] public ElvoNex.GlobaleDefinitionen.Marktplaetze Marktplaetze { get; set; }
    }

    /// <summary>Ein Ja/Nein-Merkmal der MAS-Uebersicht.</summary>
    [DataContract]
    public class MasBoolWert
    {
        /// <summary>
        /// Wert defaults to false, so a new MasBoolWert reads as false until it is set.
        /// </summary>
        [DataMember] public bool Wert { get; set; }
    }
}
