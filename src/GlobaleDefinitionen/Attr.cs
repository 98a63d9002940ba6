/*
 * Data contract mirroring one attr row for an article variant, keyed by attr_mandant,
 * attr_key_agru and attr_key_aaus, with no logic of its own. Artikel holds it as Attribute, and
 * EsWurdenArtikelattributeGeaendert judges a change only from its element status, never from the
 * field values. Fields come in three kinds: free texts, nullable integer references, and bool
 * flags.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Zusatzattribute einer Ausfuehrung (Tabelle attr).</summary>
    [DataContract]
    public class Attr : AbbildungBasis
    {
        [DataMember] public short attr_mandant { get; set; }
        [DataMember] public int attr_key_agru { get; set; }
        [DataMember] public byte attr_key_aaus { get; set; }
        /// <summary>
        /// The text fields have no defaults set in this class, so any of them may be null after
        /// construction or after deserialization.
        /// </summary>
        [DataMember] public string attr_farb_bez { get; set; }
        [DataMember] public string attr_matr_bez { get; set; }
        /// <summary>
        /// Nullable int references such as attr_bild_id hold null when nothing is assigned, which
        /// keeps "no reference" apart from key 0.
        /// </summary>
        [DataMember] public int? attr_bild_id { get; set; }
        /// <summary>
        /// Every bool flag defaults to false, so an attr object created in code starts with all
        /// flags off until they are set.
        /// </summary>
        [DataMember] public bool attr_oss { get; set; }
        [DataMember] public int? attr_geschlecht { get; set; }
        [DataMember] public bool attr_export_schuhe24 { get; set; }
        [DataMember] public bool attr_nos_faehig { get; set; }
        [DataMember] public string attr_eveinheit { get; set; }
        [DataMember] public string attr_wwsident { get; set; }
        [DataMember] public string attr_noei_eigenschaft { get; set; }
        /// <summary>
        /// attr_editor and attr_editdat follow the same pattern as in arek and arvk: a short editor
        /// value and a nullable time of the last edit.
        /// </summary>
        [DataMember] public short attr_editor { get; set; }
        [DataMember] public DateTime? attr_editdat { get; set; }
        [DataMember] public bool attr_festpreis { get; set; }
        [DataMember] public bool attr_kein_etikett { get; set; }
        [DataMember] public int? attr_key_serv { get; set; }
        [DataMember] public int? attr_key_kond { get; set; }
        [DataMember] public bool attr_sortiert { get; set; }
        [DataMember] public int? attr_key_stkz { get; set; }
        /// <summary>
        /// ArtikelSuche has a field of the same name, so a search row can show this value without
        /// loading the whole attr object.
        /// </summary>
        [DataMember] public string attr_vedes_lieferantenanr { get; set; }
        [DataMember] public string attr_werbemittel { get; set; }
        [DataMember] public string attr_ek_abwicklung { get; set; }
        [DataMember] public bool attr_grosshandel { get; set; }
        [DataMember] public string attr_herst_artnr { get; set; }
        [DataMember] public string attr_katalog_bez { get; set; }
        /// <summary>
        /// Every attr_key_ field from anla to wass is a nullable int, and a null there leaves that
        /// attribute unassigned.
        /// </summary>
        [DataMember] public int? attr_key_anla { get; set; }
        [DataMember] public int? attr_key_brei { get; set; }
        [DataMember] public int? attr_key_einl { get; set; }
        [DataMember] public int? attr_key_hoch { get; set; }
        [DataMember] public int? attr_key_naen { get; set; }
        [DataMember] public int? attr_key_nama { get; set; }
        [DataMember] public int? attr_key_napl { get; set; }
        [DataMember] public int? attr_key_napr { get; set; }
        [DataMember] public int? attr_key_nave { get; set; }
        [DataMember] public int? attr_key_okat { get; set; }
        [DataMember] public int? attr_key_omat { get; set; }
        [DataMember] public int? attr_key_ofar { get; set; }
        [DataMember] public int? attr_key_tief { get; set; }
        [DataMember] public int? attr_key_vart { get; set; }
        [DataMember] public int? attr_key_wass { get; set; }
        [DataMember] public string attr_lief_artnr { get; set; }
        [DataMember] public string attr_lieferzeit { get; set; }
        [DataMember] public int? attr_matr_id { get; set; }
        [DataMember] public string attr_oeas { get; set; }
        [DataMember] public string attr_ofedas { get; set; }
        [DataMember] public bool attr_prospekt { get; set; }
        [DataMember] public bool attr_schopfair24 { get; set; }
        [DataMember] public bool attr_tls { get; set; }
        [DataMember] public string attr_vland { get; set; }
        [DataMember] public string attr_verschluss { get; set; }
        [DataMember] public string attr_vertriebsstatus { get; set; }
        [DataMember] public bool attr_wasserdicht { get; set; }
        [DataMember] public bool attr_wechselfussbett { get; set; }
        [DataMember] public string attr_weite_bez { get; set; }
        [DataMember] public int? attr_weite_id { get; set; }
        [DataMember] public bool attr_werbeartikel { get; set; }
        [DataMember] public bool attr_zugabe { get; set; }
        [DataMember] public bool attr_zugabefaehig { get; set; }
        [DataMember] public string attr_farb_eas { get; set; }
        [DataMember] public int? attr_farb_id { get; set; }
        [DataMember] public string attr_masse { get; set; }
        [DataMember] public int? attr_bestand_demo { get; set; }
        [DataMember] public bool attr_ohne_bestand { get; set; }
        [DataMember] public bool attr_kassen_service { get; set; }
        /// <summary>
        /// From attr_prime to attr_yatego, each field is an independent bool flag named for a sales
        /// channel. This class does not tie them to Artikel.Marktplaetze, so the flags and that
        /// object can differ.
        /// </summary>
        [DataMember] public bool attr_prime { get; set; }
        [DataMember] public bool attr_ebay_plus { get; set; }
        [DataMember] public bool attr_schuhe_de { get; set; }
        [DataMember] public bool attr_zalando { get; set; }
        [DataMember] public bool attr_ebay { get; set; }
        [DataMember] public bool attr_amazon { get; set; }
        [DataMember] public bool attr_spartoo { get; set; }
        [DataMember] public bool attr_1_but { get; set; }
        [DataMember] public bool attr_real { get; set; }
        [DataMember] public bool attr_otto { get; set; }
        [DataMember] public bool attr_mirapodo { get; set; }
        [DataMember] public bool attr_hood { get; set; }
        [DataMember] public bool attr_klingel { get; set; }
        [DataMember] public bool attr_tamaris { get; set; }
        [DataMember] public bool attr_check24 { get; set; }
        [DataMember] public bool attr_yatego { get; set; }
    }
}
