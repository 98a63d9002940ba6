-- ElvoNex on PostgreSQL 15: the tables the jobs in the build use, named as the code names them.
CREATE SCHEMA IF NOT EXISTS dbo;
SET search_path TO dbo;

-- like the product's German SQL Server, the database reads a date given as text day first (DateTime.ToString() in de-DE)
DO $$ BEGIN EXECUTE format('ALTER DATABASE %I SET DateStyle = ''ISO, DMY''', current_database()); END $$;

-- SQL Server's ISNULL(a, b), which the product's SQL calls
CREATE OR REPLACE FUNCTION dbo.isnull(a anyelement, b anyelement) RETURNS anyelement
    LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE(a, b)';

-- key counters per Mandant and table (SchluesselGeneratorBasis)
CREATE TABLE dbo.schl (
    schl_mandant  smallint    NOT NULL,
    schl_tabelle  varchar(30) NOT NULL,
    schl_letzter  integer     NOT NULL,
    PRIMARY KEY (schl_mandant, schl_tabelle)
);

-- interface message log (ImprImplementation.SpeicherMeldung)
CREATE TABLE dbo.impr (
    impr_key_impr   integer PRIMARY KEY,
    impr_key_fili   integer,
    impr_kasse      smallint,
    impr_type       smallint,
    impr_status     varchar(20),
    impr_key_table  varchar(50),
    impr_tabelle    varchar(30),
    impr_text       text,
    impr_eximp_nr   integer,
    impr_datum      timestamp,
    impr_bearbeitet smallint,
    impr_xml        text
);

-- import/export protocol (ImexprImplementation.HoleAnzahl, HoleAeltesteDatum): the view over the message log impr
CREATE VIEW dbo.imexpr AS
SELECT impr_key_impr   AS imexpr_key_imexpr,
       impr_type       AS imexpr_type,
       impr_status     AS imexpr_status,
       impr_datum      AS imexpr_datum,
       impr_bearbeitet AS imexpr_bearbeitet
  FROM dbo.impr;

-- picture folder per dealer (BrilImplementation.SpeicherePfadFuer)
CREATE TABLE dbo.bril (
    bril_haendlerid integer PRIMARY KEY,
    bril_pfad       varchar(260),
    bril_datum      timestamp
);

-- option values by number, per Mandant and user (OptiImplementation)
CREATE TABLE dbo.opti (
    opti_mandant  smallint    NOT NULL,
    opti_option   integer     NOT NULL,
    opti_userid   varchar(30) NOT NULL DEFAULT '',
    opti_wert     varchar(255),
    opti_editdat  timestamp,
    PRIMARY KEY (opti_mandant, opti_option, opti_userid)
);

-- the scheduled tasks (--task NAME): key the value of Tasks, the start of the last successful run (Program.FuehreTaskAus)
CREATE TABLE dbo.task (
    task_key_task          integer PRIMARY KEY,
    task_name              varchar(50),
    task_letzteausfuehrung timestamp
);

-- article number layout (ArtikelnummerVerwalter): element arau_element at position arau_position
CREATE TABLE dbo.arau (
    arau_key_gebe smallint NOT NULL,
    arau_position smallint NOT NULL,
    arau_element  integer  NOT NULL,
    arau_spalte   smallint,
    PRIMARY KEY (arau_key_gebe, arau_position)
);

-- article master data (agru) and variants (aaus)
CREATE TABLE dbo.agru (
    agru_mandant    smallint NOT NULL,
    agru_key_agru   integer  NOT NULL,
    agru_anr        varchar(16),
    agru_warengrp   varchar(10),
    agru_key_saison smallint,
    agru_branche    varchar(10),
    agru_erlebnis   varchar(10),
    agru_fkat       varchar(1),
    agru_ferl       varchar(2),
    agru_fhpt       varchar(2),
    agru_funt       varchar(1),
    agru_deldat     timestamp,
    agru_editdat    timestamp,
    agru_bez        varchar(40),
    agru_key_lief   integer,
    agru_limod      varchar(30),
    agru_trademark  varchar(10),
    agru_gg         varchar(10),
    agru_libez      varchar(40),
    agru_matchcode  integer,
    agru_risiko     varchar(10),
    agru_memo       text,
    agru_vpe1 integer, agru_vpe2 integer, agru_vpe3 integer, agru_vpe4 integer, agru_vpe5 integer, agru_vpe6 integer,
    agru_fedas      varchar(6),
    agru_edi_artikel boolean NOT NULL DEFAULT false,
    agru_anlagedatum timestamp,
    agru_editor     smallint NOT NULL DEFAULT 0,
    PRIMARY KEY (agru_mandant, agru_key_agru),
    agru_key_gebe smallint DEFAULT 0,
    agru_sais_saison smallint NOT NULL DEFAULT 0,
    agru_jzkz smallint DEFAULT 0,
    agru_schaufensterartikel boolean NOT NULL DEFAULT false,
    agru_saisbez varchar(40),
    agru_key_mwkz smallint NOT NULL DEFAULT 0,
    agru_ettyp varchar(10)
);

CREATE TABLE dbo.aaus (
    aaus_mandant  smallint NOT NULL,
    aaus_key_agru integer  NOT NULL,
    aaus_key_aaus smallint NOT NULL,
    aaus_farbe    varchar(10),
    aaus_matr     varchar(10),
    aaus_form     varchar(10),
    aaus_weite    varchar(10),
    aaus_absa     varchar(10),
    aaus_futter   varchar(10),
    aaus_sohle    varchar(10),
    aaus_lianr      varchar(30),
    aaus_lagerplatz varchar(20),
    aaus_bild_name  varchar(100),
    aaus_nos_aktiv  boolean,
    aaus_war_eing_dat timestamp,
    aaus_min_index    smallint,
    aaus_max_index    smallint,
    aaus_originalbild varchar(100),
    aaus_nos_mindestmenge integer NOT NULL DEFAULT 0,
    aaus_ordernr      varchar(30),
    aaus_katalognr    varchar(30),
    aaus_noos_nl      boolean NOT NULL DEFAULT false,
    aaus_onlineartikel boolean DEFAULT false,
    aaus_imp_art      varchar(10),
    aaus_herst_anr    varchar(30),
    aaus_aktion       smallint,
    aaus_anlagedatum  timestamp,
    aaus_editor       smallint NOT NULL DEFAULT 0,
    aaus_editdat      timestamp,
    PRIMARY KEY (aaus_mandant, aaus_key_agru, aaus_key_aaus),
    aaus_farbbez varchar(40),
    aaus_formbez varchar(40),
    aaus_futtbez varchar(40),
    aaus_absabez varchar(40),
    aaus_matrbez varchar(40),
    aaus_sohlebez varchar(40)
);

-- master data that article numbers are built from, looked up by the start of their key
CREATE TABLE dbo.sais (
    sais_mandant    smallint NOT NULL,
    sais_key_saison smallint NOT NULL,
    sais_saison     smallint,
    sais_bez        varchar(40),
    sais_jzkz       smallint,
    sais_von        date,
    sais_aktiv      boolean NOT NULL DEFAULT false,
    PRIMARY KEY (sais_mandant, sais_key_saison)
);

-- seasons' codes (jzkz) and risk classes (risi) for new articles
CREATE TABLE dbo.jzkz (
    jzkz_mandant smallint NOT NULL,
    jzkz_jzkz    smallint NOT NULL,
    jzkz_bez     varchar(40),
    PRIMARY KEY (jzkz_mandant, jzkz_jzkz)
);

CREATE TABLE dbo.risi (
    risi_mandant  smallint    NOT NULL,
    risi_risiko   varchar(10) NOT NULL,
    risi_bez      varchar(40),
    risi_standard boolean     NOT NULL DEFAULT false,
    PRIMARY KEY (risi_mandant, risi_risiko)
);

CREATE TABLE dbo.fedas (
    fedas            varchar(6) PRIMARY KEY,
    fkatwert         varchar(1),
    fkatbezeichnung  varchar(60),
    ferlwert         varchar(2),
    ferlbezeichnung  varchar(60),
    fhptwert         varchar(2),
    fhptbezeichnung  varchar(60),
    funtwert         varchar(1),
    funtbezeichnung  varchar(60),
    ftextbezeichnung varchar(120)
);

CREATE TABLE dbo.wgru (
    wgru_mandant  smallint NOT NULL,
    wgru_warengrp varchar(10) NOT NULL,
    wgru_bez      varchar(40),
    wgru_fedas    varchar(6),
    wgru_kurz     varchar(20),
    wgru_kurz_kasse   varchar(20),
    wgru_prlg         varchar(1),
    wgru_datev_kost1  varchar(10),
    wgru_datev_kost2  varchar(10),
    wgru_risiko       varchar(1),
    wgru_key_mwkz     smallint NOT NULL DEFAULT 0,
    wgru_editor       smallint NOT NULL DEFAULT 0,
    wgru_editdat      timestamp,
    PRIMARY KEY (wgru_mandant, wgru_warengrp)
);

CREATE TABLE dbo.absa (
    absa_mandant smallint NOT NULL,
    absa_absa varchar(10) NOT NULL,
    absa_bez varchar(40),
    absa_editor smallint NOT NULL DEFAULT 0,
    absa_editdat timestamp,
    PRIMARY KEY (absa_mandant, absa_absa)
);

CREATE TABLE dbo.bran (
    bran_mandant smallint NOT NULL,
    bran_branche varchar(10) NOT NULL,
    bran_bez varchar(40),
    PRIMARY KEY (bran_mandant, bran_branche)
);

CREATE TABLE dbo.erle (
    erle_mandant smallint NOT NULL,
    erle_erlebnis varchar(10) NOT NULL,
    erle_bez varchar(40),
    erle_editor smallint NOT NULL DEFAULT 0,
    erle_editdat timestamp,
    PRIMARY KEY (erle_mandant, erle_erlebnis)
);

CREATE TABLE dbo.farb (
    farb_mandant smallint NOT NULL,
    farb_farbe varchar(10) NOT NULL,
    farb_bez varchar(40),
    farb_standard boolean NOT NULL DEFAULT false,
    farb_editor smallint NOT NULL DEFAULT 0,
    farb_editdat timestamp,
    PRIMARY KEY (farb_mandant, farb_farbe)
);

CREATE TABLE dbo.form (
    form_mandant smallint NOT NULL,
    form_form varchar(10) NOT NULL,
    form_bez varchar(40),
    form_editor smallint NOT NULL DEFAULT 0,
    form_editdat timestamp,
    PRIMARY KEY (form_mandant, form_form)
);

CREATE TABLE dbo.futt (
    futt_mandant smallint NOT NULL,
    futt_futter varchar(10) NOT NULL,
    futt_bez varchar(40),
    futt_editor smallint NOT NULL DEFAULT 0,
    futt_editdat timestamp,
    PRIMARY KEY (futt_mandant, futt_futter)
);

CREATE TABLE dbo.matr (
    matr_mandant smallint NOT NULL,
    matr_matr varchar(10) NOT NULL,
    matr_bez varchar(40),
    matr_editor smallint NOT NULL DEFAULT 0,
    matr_editdat timestamp,
    PRIMARY KEY (matr_mandant, matr_matr)
);

CREATE TABLE dbo.sohl (
    sohl_mandant smallint NOT NULL,
    sohl_sohle varchar(10) NOT NULL,
    sohl_bez varchar(40),
    sohl_editor smallint NOT NULL DEFAULT 0,
    sohl_editdat timestamp,
    PRIMARY KEY (sohl_mandant, sohl_sohle)
);

CREATE TABLE dbo.weit (
    weit_mandant smallint NOT NULL,
    weit_weite varchar(10) NOT NULL,
    weit_bez varchar(40),
    weit_editor smallint NOT NULL DEFAULT 0,
    weit_editdat timestamp,
    PRIMARY KEY (weit_mandant, weit_weite)
);

-- online shop (Schaufenster): shops and their kind, shop text and pictures per article
CREATE TABLE dbo.shar (
    shar_key_shar smallint PRIMARY KEY,
    shar_format   varchar(20)
);

CREATE TABLE dbo.shop (
    shop_mandant  smallint NOT NULL,
    shop_key_shop smallint NOT NULL,
    shop_key_shar smallint,
    PRIMARY KEY (shop_mandant, shop_key_shop)
);

CREATE TABLE dbo.shag (
    shag_mandant  smallint NOT NULL DEFAULT 0,
    shag_key_agru integer  NOT NULL,
    shag_memo     text,
    PRIMARY KEY (shag_mandant, shag_key_agru)
);

CREATE TABLE dbo.shbi (
    shbi_mandant  smallint NOT NULL DEFAULT 0,
    shbi_key_agru integer  NOT NULL,
    shbi_key_aaus smallint NOT NULL,
    shbi_bildnr   smallint NOT NULL,
    shbi_rang     smallint,
    shbi_bildname varchar(100),
    shbi_editdat  timestamp,
    PRIMARY KEY (shbi_mandant, shbi_key_agru, shbi_key_aaus, shbi_bildnr)
);

-- the Mandant's master data (ILN)
CREATE TABLE dbo.mans (
    mans_mandant  smallint PRIMARY KEY,
    mans_ilnummer varchar(13),
    mans_spr      varchar(3),
    mans_land     varchar(3),
    mans_hauswaer varchar(3),
    mans_brief_firmenlogo varchar(260),
    mans_key_adre integer
);

-- marketplaces and their prices per article variant
CREATE TABLE dbo.mapl (
    mapl_key_mapl    integer PRIMARY KEY,
    mapl_bezeichnung varchar(40),
    mapl_default_aktiv boolean NOT NULL DEFAULT false
);

CREATE TABLE dbo.mppr (
    mppr_mandant  smallint NOT NULL,
    mppr_key_mapl integer  NOT NULL,
    mppr_key_agru integer  NOT NULL,
    mppr_key_aaus smallint NOT NULL,
    mppr_vk_preis numeric(12, 2),
    mppr_von      date     NOT NULL,
    mppr_bis      date,
    PRIMARY KEY (mppr_mandant, mppr_key_mapl, mppr_key_agru, mppr_key_aaus, mppr_von)
);

-- electronic shelf labels (SmartESL): branches, their access points, label-to-barcode assignments
CREATE TABLE dbo.fili (
    fili_mandant  smallint NOT NULL,
    fili_key_fili integer  NOT NULL,
    fili_fili     numeric(4, 0),
    fili_kurz     varchar(20),
    fili_land     varchar(3),
    fili_ilnummer varchar(13),
    fili_deldat   timestamp,
    fili_key_adre integer,
    PRIMARY KEY (fili_mandant, fili_key_fili)
);

CREATE TABLE dbo.epap (
    epap_key_epap integer PRIMARY KEY,
    epap_key_fili integer NOT NULL,
    epap_adresse  varchar(100),
    epap_benutzer varchar(50),
    epap_passwort varchar(50)
);

CREATE TABLE dbo.epza (
    epza_key_epza        integer PRIMARY KEY,
    epza_barcode_etikett varchar(30) NOT NULL,
    epza_barcode_artikel varchar(30),
    epza_key_agru        integer,
    epza_key_aaus        smallint,
    epza_pos_ref         smallint,
    epza_key_fili        integer
);

-- article barcodes per size, sizes of a size range, suppliers, sales prices per branch (0 = all) from a date
CREATE TABLE dbo.aean (
    aean_mandant  smallint    NOT NULL,
    aean_key_agru integer     NOT NULL,
    aean_key_aaus smallint    NOT NULL,
    aean_pos_ref  smallint    NOT NULL,
    aean_ean13    varchar(20) NOT NULL,
    aean_counter         smallint NOT NULL DEFAULT 1,
    aean_ean13_bereinigt varchar(20),
    aean_key_lief        integer,
    aean_originalgroesse varchar(10),
    aean_editdat         timestamp,
    PRIMARY KEY (aean_mandant, aean_ean13)
);

CREATE TABLE dbo.grps (
    grps_mandant smallint    NOT NULL,
    grps_gg      varchar(10) NOT NULL,
    grps_pos_ref smallint    NOT NULL,
    grps_groesse varchar(10),
    grps_druck   varchar(10),
    PRIMARY KEY (grps_mandant, grps_gg, grps_pos_ref)
);

CREATE TABLE dbo.lief (
    lief_mandant  smallint NOT NULL,
    lief_key_lief integer  NOT NULL,
    lief_kurz     varchar(20),
    lief_lief     integer  NOT NULL DEFAULT 0,
    lief_ilnummer varchar(13),
    lief_land     varchar(3),
    lief_spr      varchar(3),
    lief_waer     varchar(3),
    lief_editor   smallint NOT NULL DEFAULT 0,
    lief_editdat  timestamp,
    lief_mbm      numeric(12, 2) NOT NULL DEFAULT 0,
    lief_mbw      numeric(12, 2) NOT NULL DEFAULT 0,
    lief_retouren_filialweise boolean NOT NULL DEFAULT false,
    lief_ansart_retoure smallint NOT NULL DEFAULT 1,
    lief_ist_vereinigung boolean NOT NULL DEFAULT false,
    lief_vereinigung boolean NOT NULL DEFAULT false,
    lief_edem_empf integer,
    PRIMARY KEY (lief_mandant, lief_key_lief)
);
-- the supplier's EDI fetch mode and the marketing objects of fetch and dispatch (an order of such a supplier is not mailed)
ALTER TABLE dbo.lief ADD COLUMN lief_edi_abrufart boolean NOT NULL DEFAULT false, ADD COLUMN lief_key_mkto_abruf integer, ADD COLUMN lief_key_mkto_versand integer;

CREATE TABLE dbo.arvk (
    arvk_mandant  smallint NOT NULL,
    arvk_key_agru integer  NOT NULL,
    arvk_key_aaus smallint NOT NULL,
    arvk_pos_ref  smallint NOT NULL,
    arvk_key_fili integer  NOT NULL DEFAULT 0,
    arvk_ab       date     NOT NULL,
    arvk_vk_soll  numeric(12, 2),
    arvk_vk_redu  numeric(12, 2),
    arvk_mond     numeric(12, 2),
    arvk_vk_akt     numeric(12, 2) NOT NULL DEFAULT 0,
    arvk_vk_auswert numeric(12, 2) NOT NULL DEFAULT 0,
    arvk_aufs       numeric(12, 4) NOT NULL DEFAULT 0,
    arvk_aktion     smallint NOT NULL DEFAULT 0,
    arvk_key_prlp   integer  NOT NULL DEFAULT 0,
    arvk_prlg       varchar(2),
    arvk_aktiv      boolean  NOT NULL DEFAULT true,
    arvk_editor     smallint,
    arvk_editdat    timestamp,
    arvk_key_pmak integer,
    PRIMARY KEY (arvk_mandant, arvk_key_agru, arvk_key_aaus, arvk_pos_ref, arvk_key_fili, arvk_ab)
);

-- article sub-tables (attributes, minimum order quantity, price bands, fixed assortments, FEDAS gender)
CREATE TABLE dbo.attr (
    attr_mandant  smallint NOT NULL,
    attr_key_agru integer  NOT NULL,
    attr_key_aaus smallint NOT NULL,
    attr_farb_bez varchar(40),
    attr_matr_bez varchar(40),
    attr_bild_id  integer,
    attr_editor   smallint,
    attr_editdat  timestamp,
    attr_oss      boolean  NOT NULL DEFAULT false,
    attr_geschlecht integer,
    attr_export_schuhe24 boolean NOT NULL DEFAULT false,
    attr_nos_faehig boolean NOT NULL DEFAULT false,
    attr_eveinheit varchar(10),
    attr_wwsident varchar(30),
    attr_noei_eigenschaft varchar(40),
    PRIMARY KEY (attr_mandant, attr_key_agru, attr_key_aaus),
    attr_festpreis boolean NOT NULL DEFAULT false,
    attr_kein_etikett boolean NOT NULL DEFAULT false,
    attr_key_serv integer,
    attr_key_kond integer,
    attr_sortiert boolean NOT NULL DEFAULT false,
    attr_key_stkz integer,
    attr_vedes_lieferantenanr varchar(40),
    attr_werbemittel varchar(40),
    attr_ek_abwicklung varchar(40),
    attr_prime boolean NOT NULL DEFAULT false,
    attr_ebay_plus boolean NOT NULL DEFAULT false,
    attr_schuhe_de boolean NOT NULL DEFAULT false,
    attr_zalando boolean NOT NULL DEFAULT false,
    attr_ebay boolean NOT NULL DEFAULT false,
    attr_amazon boolean NOT NULL DEFAULT false,
    attr_spartoo boolean NOT NULL DEFAULT false,
    attr_1_but boolean NOT NULL DEFAULT false,
    attr_real boolean NOT NULL DEFAULT false,
    attr_otto boolean NOT NULL DEFAULT false,
    attr_mirapodo boolean NOT NULL DEFAULT false,
    attr_hood boolean NOT NULL DEFAULT false,
    attr_klingel boolean NOT NULL DEFAULT false,
    attr_tamaris boolean NOT NULL DEFAULT false,
    attr_check24 boolean NOT NULL DEFAULT false,
    attr_yatego boolean NOT NULL DEFAULT false
);

CREATE TABLE dbo.ambm (
    ambm_mandant       smallint NOT NULL,
    ambm_key_agru      integer  NOT NULL,
    ambm_key_aaus      smallint NOT NULL,
    ambm_key_lief      integer  NOT NULL,
    ambm_mindest_menge integer,
    ambm_editor        smallint,
    ambm_editdat       timestamp,
    ambm_anlagedatum   timestamp,
    PRIMARY KEY (ambm_mandant, ambm_key_agru, ambm_key_aaus, ambm_key_lief)
);

CREATE TABLE dbo.prla (
    prla_mandant  smallint NOT NULL,
    prla_key_prla smallint NOT NULL,
    prla_bez      varchar(40),
    PRIMARY KEY (prla_mandant, prla_key_prla)
);

CREATE TABLE dbo.afsk (
    afsk_key_agru  integer  NOT NULL,
    afsk_key_aaus  smallint NOT NULL,
    afsk_sortiment smallint NOT NULL,
    afsk_bez       varchar(40),
    afsk_eannr     varchar(13),
    PRIMARY KEY (afsk_key_agru, afsk_key_aaus, afsk_sortiment)
);

CREATE TABLE dbo.afsg (
    afsg_key_agru integer  NOT NULL,
    afsg_key_aaus smallint NOT NULL,
    afsg_pos_ref  smallint NOT NULL,
    afsg_menge    integer,
    PRIMARY KEY (afsg_key_agru, afsg_key_aaus, afsg_pos_ref)
);

CREATE TABLE dbo.fges (
    fges_fedas      varchar(6) PRIMARY KEY,
    fges_geschlecht integer
);

-- picture names delivered by the Wawi set, by Identnummer (agru * 100 + aaus)
CREATE TABLE dbo.wawi_set (
    wawi_set_mandant     smallint NOT NULL,
    wawi_set_identnummer integer  NOT NULL,
    wawi_set_bild_name   varchar(100),
    PRIMARY KEY (wawi_set_mandant, wawi_set_identnummer)
);

-- EK prices per size from a date (the VK prices are arvk, above)
CREATE TABLE dbo.arek (
    arek_mandant  smallint NOT NULL,
    arek_key_agru integer  NOT NULL,
    arek_key_aaus smallint NOT NULL,
    arek_pos_ref  smallint NOT NULL,
    arek_ab       date     NOT NULL,
    arek_brutto   numeric(12, 2),
    arek_netto    numeric(12, 2),
    arek_ek_lief  numeric(12, 2),
    arek_ek_waer  varchar(3),
    arek_kurs     numeric(12, 6),
    arek_kosten   numeric(12, 2) NOT NULL DEFAULT 0,
    arek_rabatt   numeric(12, 2) NOT NULL DEFAULT 0,
    arek_aktiv    boolean NOT NULL DEFAULT true,
    arek_editor   smallint,
    arek_editdat  timestamp,
    PRIMARY KEY (arek_mandant, arek_key_agru, arek_key_aaus, arek_pos_ref, arek_ab)
);

-- price actions: head (pmak) and the sizes of an article in it (pmap)
CREATE TABLE dbo.pmak (
    pmak_mandant  smallint  NOT NULL,
    pmak_key_pmak integer   NOT NULL,
    pmak_nummer   integer,
    pmak_bez      varchar(40),
    pmak_von      timestamp NOT NULL,
    pmak_bis      timestamp,
    pmak_status   smallint  NOT NULL DEFAULT 0,
    pmak_artikelanzeige_gruppierung smallint NOT NULL DEFAULT 0,
    pmak_alle_umsaetze_anzeigen     boolean  NOT NULL DEFAULT false,
    pmak_ohne_bestand_laden         boolean  NOT NULL DEFAULT false,
    pmak_filter                     text,
    pmak_aq_zeitraum_von            timestamp,
    pmak_aq_zeitraum_bis            timestamp,
    pmak_aq_von                     numeric(9, 2),
    pmak_aq_bis                     numeric(9, 2),
    pmak_profitability_von          numeric(9, 2),
    pmak_profitability_bis          numeric(9, 2),
    pmak_memo                       text,
    PRIMARY KEY (pmak_mandant, pmak_key_pmak)
);

CREATE TABLE dbo.pmap (
    pmap_mandant  smallint NOT NULL,
    pmap_key_pmap integer  NOT NULL,
    pmap_key_pmak integer  NOT NULL,
    pmap_key_agru integer  NOT NULL,
    pmap_key_aaus smallint NOT NULL,
    pmap_key_fili integer  NOT NULL,
    pmap_pos_ref  smallint NOT NULL,
    pmap_vk_neu   numeric(12, 2) NOT NULL DEFAULT 0,
    pmap_deldat   timestamp,
    pmap_kalkulation_neu numeric(12, 2),
    pmap_reduziert       boolean  NOT NULL DEFAULT false,
    pmap_editor          smallint,
    pmap_editdat         timestamp,
    pmap_deleditor       smallint,
    PRIMARY KEY (pmap_mandant, pmap_key_pmak, pmap_key_pmap)
);

-- size labels US/UK/EU: label sets per category (etgr) and the labels of an article's sizes (aetg)
CREATE TABLE dbo.etgr (
    etgr_mandant   smallint    NOT NULL,
    etgr_kategorie varchar(2)  NOT NULL,
    etgr_bez       varchar(50) NOT NULL,
    etgr_lfdnr     smallint    NOT NULL,
    etgr_groesse   varchar(50),
    etgr_editor    smallint,
    etgr_editdat   timestamp,
    PRIMARY KEY (etgr_mandant, etgr_kategorie, etgr_bez, etgr_lfdnr)
);

CREATE TABLE dbo.aetg (
    aetg_mandant    smallint NOT NULL,
    aetg_key_agru   integer  NOT NULL,
    aetg_key_aaus   smallint NOT NULL,
    aetg_pos_ref    smallint NOT NULL,
    aetg_groesse_us varchar(50),
    aetg_groesse_uk varchar(50),
    aetg_groesse_eu varchar(50),
    aetg_editor     smallint,
    aetg_editdat    timestamp,
    PRIMARY KEY (aetg_mandant, aetg_key_agru, aetg_key_aaus, aetg_pos_ref)
);

-- stock bookings of an article variant (Bestandsart B stock, D dispo; Buchart 1 goods receipt, 2 order, 9 sale, 16 return).
-- Sales are booked with a negative quantity. KennzahlenWerteBkorMapper, KennzahlenWerteZeitraumMapper, ArtikelBebuchtErmittler;
-- supplier and size run of the booking, which a change of the article rewrites (AenderungsAusfuehrer)
CREATE TABLE dbo.bkor (
    bkor_key_bkor      serial PRIMARY KEY,
    bkor_mandant       smallint NOT NULL,
    bkor_key_agru      integer  NOT NULL,
    bkor_key_aaus      smallint NOT NULL,
    bkor_bestandsart   varchar(1) NOT NULL,
    bkor_buchart       smallint NOT NULL,
    bkor_menge         numeric(12, 3) NOT NULL DEFAULT 0,
    bkor_ek_netto      numeric(12, 2) NOT NULL DEFAULT 0,
    bkor_ek_brutto     numeric(12, 2) NOT NULL DEFAULT 0,
    bkor_vk_ist_netto  numeric(12, 2) NOT NULL DEFAULT 0,
    bkor_vk_ist_brutto numeric(12, 2) NOT NULL DEFAULT 0,
    bkor_datum         timestamp NOT NULL,
    bkor_key_lief      integer,
    bkor_gg            varchar(10)
);

-- order positions per article variant with their delivery date (BparMapper)
CREATE TABLE dbo.bpar (
    bpar_mandant   smallint NOT NULL,
    bpar_bestnr    integer  NOT NULL,
    bpar_lfd_nr    integer  NOT NULL,
    bpar_key_agru  integer  NOT NULL,
    bpar_key_aaus  smallint NOT NULL,
    bpar_liefzeit  timestamp,
    bpar_fs_anzahl integer,
    bpar_fs_eannr  varchar(20),
    PRIMARY KEY (bpar_mandant, bpar_bestnr, bpar_lfd_nr)
);

-- return positions (RvwpImplementation, the KPIs and the returns)
CREATE TABLE dbo.rvwp (
    rvwp_mandant          smallint NOT NULL,
    rvwp_key_rvwp         integer  NOT NULL,
    rvwp_key_agru         integer  NOT NULL,
    rvwp_key_aaus         smallint NOT NULL,
    rvwp_menge            numeric(12, 3) NOT NULL DEFAULT 0,
    rvwp_retourennummer   varchar(20),
    rvwp_posnr            integer,
    rvwp_status_lieferant smallint NOT NULL DEFAULT 0,
    rvwp_key_wunsch       integer,
    rvwp_key_guts         integer,
    rvwp_gutschriftswert  numeric(12, 2) NOT NULL DEFAULT 0,
    rvwp_antwortart       smallint,
    rvwp_anlagedatum      timestamp,
    rvwp_key_lief         integer NOT NULL DEFAULT 0,
    rvwp_key_fili         integer NOT NULL DEFAULT 0,
    rvwp_ek_brutto        numeric(12, 2) NOT NULL DEFAULT 0,
    rvwp_kosten_mwst_proz numeric(5, 2) NOT NULL DEFAULT 0,
    rvwp_versandkosten    numeric(12, 2),
    rvwp_versandkosten_mwst_proz numeric(5, 2) NOT NULL DEFAULT 0,
    rvwp_reparatur        numeric(12, 2) NOT NULL DEFAULT 0,
    rvwp_sonstiges1       numeric(12, 2) NOT NULL DEFAULT 0,
    rvwp_sonstiges2       numeric(12, 2) NOT NULL DEFAULT 0,
    rvwp_bemerkung        text,
    rvwp_lieferscheinnummer varchar(30),
    rvwp_we_datum         timestamp,
    rvwp_editor           smallint,
    rvwp_editdat          timestamp,
    rvwp_key_kund         integer,
    rvwp_key_fili_bestand integer,
    rvwp_pos_ref          smallint NOT NULL DEFAULT 0,
    rvwp_status_kunde     smallint NOT NULL DEFAULT 0,
    rvwp_retourenart      smallint NOT NULL DEFAULT 0,
    rvwp_retourennummer_kasse_bereinigt varchar(30),
    rvwp_bonnr_bereinigt  varchar(30),
    rvwp_ek_netto         numeric(12, 2) NOT NULL DEFAULT 0,
    rvwp_key_wo           integer,
    rvwp_key_grund        integer,
    rvwp_erledigungsdatum timestamp,
    rvwp_reva             varchar(10),
    rvwp_rechnungsnummer  varchar(30),
    rvwp_retoure          boolean NOT NULL DEFAULT false,
    rvwp_reklamation      boolean NOT NULL DEFAULT false,
    rvwp_key_pers         integer NOT NULL DEFAULT 0,
    rvwp_kunde_hat_ersatz boolean NOT NULL DEFAULT false,
    rvwp_ersatztext       varchar(255),
    rvwp_vk_ist_brutto    numeric(12, 2) NOT NULL DEFAULT 0,
    rvwp_vertrauenslimit  boolean NOT NULL DEFAULT false,
    rvwp_bestand_reduzieren boolean NOT NULL DEFAULT false,
    rvwp_bestand_gebucht  boolean NOT NULL DEFAULT false,
    rvwp_bonnr            varchar(30),
    rvwp_kunde_veroeffentlicht_am timestamp,
    rvwp_antwort_datum    timestamp,
    rvwp_kaufdatum        timestamp,
    rvwp_anlageeditor     smallint NOT NULL DEFAULT 0,
    rvwp_ruecksendenummer varchar(30),
    rvwp_key_rvwp_ursprung integer NOT NULL DEFAULT 0,
    PRIMARY KEY (rvwp_mandant, rvwp_key_rvwp)
);

-- saved defaults per mask (stand_control), user (stand_editor; 0 = all users) and property (stand_bez)
CREATE TABLE dbo.stand (
    stand_mandant smallint     NOT NULL,
    stand_control varchar(100) NOT NULL,
    stand_editor  smallint     NOT NULL,
    stand_bez     varchar(100) NOT NULL,
    stand_wert    varchar(255),
    PRIMARY KEY (stand_mandant, stand_control, stand_editor, stand_bez)
);

-- staff (defaults of a return)
CREATE TABLE dbo.pers (
    pers_mandant  smallint NOT NULL,
    pers_key_pers integer  NOT NULL,
    pers_pers     numeric(6, 0),
    pers_kurz     varchar(20),
    PRIMARY KEY (pers_mandant, pers_key_pers)
);

-- shipping methods with their shipping costs and VAT code
CREATE TABLE dbo.reva (
    reva_mandant  smallint    NOT NULL,
    reva_reva     varchar(10) NOT NULL,
    reva_revk     numeric(12, 2) NOT NULL DEFAULT 0,
    reva_key_mwkz smallint    NOT NULL DEFAULT 0,
    PRIMARY KEY (reva_mandant, reva_reva)
);

-- column settings per context; context 'Kennzahlen' says which KPI fields are shown (AeinImplementation)
CREATE TABLE dbo.aein (
    aein_kontext     varchar(50)  NOT NULL,
    aein_key_aein    varchar(50)  NOT NULL,
    aein_attribut    varchar(50),
    aein_spalten     varchar(255),
    aein_reihenfolge integer      NOT NULL DEFAULT 0,
    aein_istsichtbar boolean      NOT NULL DEFAULT true,
    PRIMARY KEY (aein_kontext, aein_key_aein)
);

-- purchase conditions (akek), their assignments (akez) and condition groups (kond)
CREATE TABLE dbo.akek (
    akek_mandant        smallint      NOT NULL,
    akek_key_akek       integer       NOT NULL,
    akek_key_lief       integer       NOT NULL,
    akek_key_fili       integer,
    akek_key_agru       integer,
    akek_bestnr         integer,
    akek_key_raba       integer       NOT NULL,
    akek_lfdnr          integer       NOT NULL DEFAULT 0,
    akek_rabatt         numeric(9,2)  NOT NULL DEFAULT 0,
    akek_aktiv          boolean       NOT NULL DEFAULT true,
    akek_additiv        boolean       NOT NULL DEFAULT true,
    akek_anfang         boolean       NOT NULL DEFAULT false,
    akek_buchungsrabatt boolean       NOT NULL DEFAULT false,
    akek_beig           varchar(10),
    akek_key_sais       smallint,
    akek_warengrp       varchar(10),
    akek_datum_von      timestamp,
    akek_datum_bis      timestamp,
    akek_editor         smallint      NOT NULL DEFAULT 0,
    akek_editdat        timestamp,
    akek_anlageeditor   smallint      NOT NULL DEFAULT 0,
    akek_anlagedatum    timestamp,
    akek_deldat         timestamp,
    PRIMARY KEY (akek_mandant, akek_key_akek)
);

CREATE TABLE dbo.akez (
    akez_mandant  smallint NOT NULL,
    akez_key_akez integer  NOT NULL,
    akez_key_akek integer  NOT NULL,
    PRIMARY KEY (akez_mandant, akez_key_akez, akez_key_akek)
);

CREATE TABLE dbo.kond (
    kond_mandant  smallint     NOT NULL,
    kond_key_kond integer      NOT NULL,
    kond_kond     varchar(10),
    kond_bez      varchar(40),
    kond_rabatt   numeric(9,2) NOT NULL DEFAULT 0,
    kond_editor   smallint     NOT NULL DEFAULT 0,
    kond_editdat  timestamp,
    PRIMARY KEY (kond_mandant, kond_key_kond)
);

-- discounts of suppliers (typ 'L', key = lief) and articles (typ 'A', key = agru, aaus): head, free, quantity
CREATE TABLE dbo.rabk (
    rabk_mandant  smallint   NOT NULL,
    rabk_typ      varchar(1) NOT NULL,
    rabk_key_rabk integer    NOT NULL,
    rabk_key_aaus smallint   NOT NULL DEFAULT 0,
    PRIMARY KEY (rabk_mandant, rabk_typ, rabk_key_rabk, rabk_key_aaus)
);

CREATE TABLE dbo.rabf (
    rabf_mandant  smallint     NOT NULL,
    rabf_typ      varchar(1)   NOT NULL,
    rabf_key_rabk integer      NOT NULL,
    rabf_key_aaus smallint     NOT NULL DEFAULT 0,
    rabf_posnr    smallint     NOT NULL,
    rabf_bez      varchar(40),
    rabf_rabatt   numeric(9,2) NOT NULL DEFAULT 0,
    rabf_aktiv    boolean      NOT NULL DEFAULT true,
    rabf_additiv  boolean      NOT NULL DEFAULT false,
    PRIMARY KEY (rabf_mandant, rabf_typ, rabf_key_rabk, rabf_key_aaus, rabf_posnr),
    FOREIGN KEY (rabf_mandant, rabf_typ, rabf_key_rabk, rabf_key_aaus)
        REFERENCES dbo.rabk (rabk_mandant, rabk_typ, rabk_key_rabk, rabk_key_aaus) ON DELETE CASCADE
);

CREATE TABLE dbo.rabm (
    rabm_mandant  smallint      NOT NULL,
    rabm_typ      varchar(1)    NOT NULL,
    rabm_key_rabk integer       NOT NULL,
    rabm_key_aaus smallint      NOT NULL DEFAULT 0,
    rabm_posnr    smallint      NOT NULL,
    rabm_abmenge  numeric(11,2) NOT NULL DEFAULT 0,
    rabm_rabatt   numeric(9,2)  NOT NULL DEFAULT 0,
    rabm_aktiv    boolean       NOT NULL DEFAULT true,
    PRIMARY KEY (rabm_mandant, rabm_typ, rabm_key_rabk, rabm_key_aaus, rabm_posnr),
    FOREIGN KEY (rabm_mandant, rabm_typ, rabm_key_rabk, rabm_key_aaus)
        REFERENCES dbo.rabk (rabk_mandant, rabk_typ, rabk_key_rabk, rabk_key_aaus) ON DELETE CASCADE
);

-- suppliers, order heads and their dispo positions (ErmittlerLieferantFuerDispoKonditionen, AuftragsKonditionenAktualisierer)

CREATE TABLE dbo.bkop (
    bkop_mandant    smallint NOT NULL,
    bkop_bestnr     integer  NOT NULL,
    bkop_key_lief   integer  NOT NULL,
    bkop_auftragsnr varchar(20),
    bkop_key_saison smallint NOT NULL DEFAULT 0,
    bkop_key_vert   integer  NOT NULL DEFAULT 0,
    bkop_beig       varchar(10),
    bkop_bestart       smallint NOT NULL DEFAULT 0,
    bkop_statusbest    smallint NOT NULL DEFAULT 0,
    bkop_statuswe      smallint NOT NULL DEFAULT 0,
    bkop_bestellt      timestamp,
    bkop_filialauftrag smallint NOT NULL DEFAULT 0,
    bkop_vorl_auftrag  smallint NOT NULL DEFAULT 0,
    bkop_memo          text,
    bkop_art_edi       smallint,
    bkop_key_fili_lieferort integer,
    bkop_druckdat timestamp,
    PRIMARY KEY (bkop_mandant, bkop_bestnr)
);

CREATE TABLE dbo.bpag (
    bpag_mandant        smallint      NOT NULL,
    bpag_bestnr         integer       NOT NULL,
    bpag_lfd_nr         smallint      NOT NULL,
    bpag_key_agru       integer       NOT NULL,
    bpag_key_aaus       smallint      NOT NULL,
    bpag_key_fili       integer       NOT NULL,
    bpag_pos_ref        smallint      NOT NULL,
    bpag_menge          numeric(11,2) NOT NULL DEFAULT 0,
    bpag_eing_menge     numeric(11,2),
    bpag_ek_brutto      numeric(11,2) NOT NULL DEFAULT 0,
    bpag_ek             numeric(11,2) NOT NULL DEFAULT 0,
    bpag_ek_kosten      numeric(11,2) NOT NULL DEFAULT 0,
    bpag_vk_soll_brutto numeric(11,2) NOT NULL DEFAULT 0,
    bpag_key_akez       integer,
    bpag_ek_lief        numeric(12,4) NOT NULL DEFAULT 0,
    bpag_kurs           numeric(12,6) NOT NULL DEFAULT 0,
    bpag_waer           varchar(3),
    bpag_key_prak       integer,
    bpag_key_vert       integer,
    bpag_geprueft       boolean NOT NULL DEFAULT false,
    PRIMARY KEY (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref)
);

-- price actions (PMA). Head pmak, positions pmap (pmap_key_pmap counts per action), the table pmvk,
-- stock per branch and size (abes), purchase prices from a date (arek), article figures (akpo), trademarks (trmk),
-- Mandanten (mand), users (benu), stored settings (makro: the reduction matrix) and label print jobs (etdj).
-- arvk_key_pmak marks the sales prices that closing an action wrote (SWR_AktionsPreise_IPOS).

CREATE TABLE dbo.pmvk (
    pmvk_mandant  smallint NOT NULL,
    pmvk_key_pmvk integer  NOT NULL,
    PRIMARY KEY (pmvk_mandant, pmvk_key_pmvk)
);

CREATE TABLE dbo.abes (
    abes_mandant    smallint      NOT NULL,
    abes_key_fili   integer       NOT NULL,
    abes_key_agru   integer       NOT NULL,
    abes_key_aaus   smallint      NOT NULL,
    abes_pos_ref    smallint      NOT NULL,
    abes_m_bestand  numeric(12,3) NOT NULL DEFAULT 0,
    abes_m_verkauft numeric(12,3) NOT NULL DEFAULT 0,
    abes_m_leihgabe numeric(12,3) NOT NULL DEFAULT 0,
    abes_m_transfer numeric(12,3) NOT NULL DEFAULT 0,
    abes_m_dispo    numeric(12,3) NOT NULL DEFAULT 0,
    abes_min_best   numeric(12,3),
    abes_max_best   numeric(12,3),
    abes_editdat    timestamp,
    abes_m_reserviert numeric(12,3) NOT NULL DEFAULT 0,
    abes_editdat_nos timestamp,
    PRIMARY KEY (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref)
);

CREATE TABLE dbo.akpo (
    akpo_mandant        smallint NOT NULL,
    akpo_key_agru       integer  NOT NULL,
    akpo_key_aaus       smallint NOT NULL,
    akpo_abvk_proz      numeric(9, 2),
    akpo_lieferant      varchar(30),
    akpo_scanbox        boolean  NOT NULL DEFAULT false,
    akpo_weggefallen_am timestamp,
    PRIMARY KEY (akpo_mandant, akpo_key_agru, akpo_key_aaus)
);

CREATE TABLE dbo.trmk (
    trmk_mandant   smallint    NOT NULL,
    trmk_trademark varchar(10) NOT NULL,
    trmk_bez       varchar(40),
    trmk_editor    smallint NOT NULL DEFAULT 0,
    trmk_editdat   timestamp,
    PRIMARY KEY (trmk_mandant, trmk_trademark)
);

CREATE TABLE dbo.mand (
    mand_mandant smallint PRIMARY KEY,
    mand_kurz    varchar(40)
);

CREATE TABLE dbo.benu (
    benu_userid smallint PRIMARY KEY,
    benu_login  varchar(30),
    benu_name   varchar(60),
    benu_email  varchar(100),
    benu_telefon varchar(30),
    benu_domainlogin varchar(100)
);

CREATE TABLE dbo.makro (
    makro_mandant     smallint    NOT NULL,
    makro_formular    varchar(60) NOT NULL,
    makro_bezeichnung varchar(60) NOT NULL,
    makro_wert        text,
    PRIMARY KEY (makro_mandant, makro_formular, makro_bezeichnung)
);

CREATE TABLE dbo.etdj (
    etdj_mandant      smallint NOT NULL,
    etdj_nummer       integer  NOT NULL,
    etdj_userid       smallint NOT NULL,
    etdj_etikettentyp varchar(20),
    etdj_key_fili     integer  NOT NULL,
    etdj_key_agru     integer  NOT NULL,
    etdj_key_aaus     smallint NOT NULL,
    etdj_pos_ref      smallint NOT NULL,
    etdj_menge        integer  NOT NULL
);

-- The product's stored procedures of the PMA as functions of the same name (called "SELECT * FROM dbo.Name(...)" with the
-- parameters in order). The article list of an action is built in the work table "##crsAgruListe_<Guid>" (a temp table
-- of type crsagruliste, dropped at commit): one row per stock row (branch and size) with the sales price row it falls
-- under (the branch's before branch 0, the smallest price size from the size on, the latest from the action's start),
-- or one row for an article without stock. @Where and @AbesFilialFilter are SQL conditions (" AND ...") on the article
-- tables and on abes.
CREATE TYPE dbo.crsagruliste AS (
    agru_mandant smallint, agru_key_agru integer, aaus_key_aaus smallint, arvk_pos_ref smallint, arvk_key_fili integer,
    agru_anr text, agru_bez text, agru_warengrp text, agru_libez text, agru_matchcode integer, agru_branche text,
    agru_erlebnis text, agru_risiko text, agru_memo text,
    aaus_war_eing_dat timestamp, aaus_lianr text, aaus_farbe text, aaus_form text, aaus_futter text, aaus_lagerplatz text,
    aaus_matr text, aaus_absa text, aaus_sohle text, aaus_weite text, aaus_bild_name text,
    arek_ek_waer text, arek_ek_lief numeric, arek_kurs numeric, arek_netto numeric, arek_brutto numeric,
    arvk_vk_soll numeric, arvk_vk_mond numeric, arvk_vk_akt numeric, arvk_aufs numeric, arvk_vk_redu numeric,
    arvk_fili numeric, arvk_neu numeric,
    abes_m_verkauft numeric, abes_m_leihgabe numeric, abes_m_transfer numeric, abes_pos_ref smallint, abes_key_fili integer,
    abes_m_bestand integer,
    akpo_abvk_proz numeric, akpo_lieferant text, akpo_scanbox boolean, akpo_weggefallen_am timestamp,
    lief_kurz text, trmk_trademark text, trmk_bez text, grps_groesse text, grps_druck text, sais_bez text,
    menge integer, dispo integer, manuell boolean,
    pmap_key_pmap integer, pmap_editor smallint, pmap_editdat timestamp, pmap_vk_neu numeric, pmap_kalkulation_neu numeric,
    pmap_deldat timestamp, pmap_deleditor smallint, pmap_reduziert boolean,
    profitability numeric, abverkaufsquote numeric, prof_btekwert numeric, prof_ekwert numeric, prof_vkwert numeric
);

CREATE OR REPLACE FUNCTION dbo.CreateCursorAgruListe(vcArtikelCursor text) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    EXECUTE format('CREATE TEMP TABLE %I OF dbo.crsagruliste ON COMMIT DROP', vcArtikelCursor);
END $$;

-- the articles for a new action: new price and calculation start from the current price
CREATE OR REPLACE FUNCTION dbo.CreateAktionsArtikelListe_IPOS(mandant integer, "where" text, abesfilialfilter text,
    ohnebestandladen boolean, pmakvon timestamp, pmakbis timestamp, vctabname text)
    RETURNS SETOF dbo.crsagruliste LANGUAGE plpgsql AS $$
BEGIN
    EXECUTE format($q$
INSERT INTO %I
SELECT agru_mandant, agru_key_agru, aaus_key_aaus, preis.arvk_pos_ref, preis.arvk_key_fili,
       agru_anr, agru_bez, agru_warengrp, agru_libez, agru_matchcode, agru_branche, agru_erlebnis, agru_risiko, agru_memo,
       aaus_war_eing_dat, aaus_lianr, aaus_farbe, aaus_form, aaus_futter, aaus_lagerplatz, aaus_matr, aaus_absa, aaus_sohle,
       aaus_weite, aaus_bild_name,
       ek.arek_ek_waer, ek.arek_ek_lief, ek.arek_kurs, ek.arek_netto, ek.arek_brutto,
       preis.arvk_vk_soll, preis.arvk_mond, preis.vk_akt,
       CASE WHEN COALESCE(ek.arek_netto, 0) = 0 THEN 0 ELSE round(preis.vk_akt / ek.arek_netto, 2) END,
       preis.arvk_vk_redu, COALESCE(fili_fili, 0), preis.vk_akt,
       abes_m_verkauft, abes_m_leihgabe, abes_m_transfer, abes_pos_ref, abes_key_fili, abes_m_bestand,
       akpo_abvk_proz, akpo_lieferant, akpo_scanbox, akpo_weggefallen_am,
       lief_kurz, trmk_trademark, trmk_bez, grps_groesse, grps_druck, sais_bez,
       COALESCE(abes_m_bestand, 0), COALESCE(abes_m_dispo, 0), false,
       NULL, NULL, NULL, NULL, NULL, NULL, NULL, false, NULL, NULL, NULL, NULL, NULL
  FROM dbo.agru
  JOIN dbo.aaus ON aaus_mandant = agru_mandant AND aaus_key_agru = agru_key_agru
  LEFT JOIN dbo.abes ON abes_mandant = agru_mandant AND abes_key_agru = agru_key_agru AND abes_key_aaus = aaus_key_aaus %s
  JOIN LATERAL (SELECT arvk_pos_ref, arvk_key_fili, arvk_vk_soll, arvk_vk_redu, arvk_mond,
                       COALESCE(NULLIF(arvk_vk_redu, 0), arvk_vk_soll) AS vk_akt
                  FROM dbo.arvk
                 WHERE arvk_mandant = agru_mandant AND arvk_key_agru = agru_key_agru AND arvk_key_aaus = aaus_key_aaus
                   AND arvk_ab <= $3::date
                   AND (abes_key_fili IS NULL OR (arvk_key_fili IN (0, abes_key_fili) AND arvk_pos_ref >= abes_pos_ref))
                 ORDER BY arvk_key_fili = COALESCE(abes_key_fili, 0) DESC, arvk_pos_ref, arvk_ab DESC
                 LIMIT 1) preis ON true
  LEFT JOIN LATERAL (SELECT arek_ek_waer, arek_ek_lief, arek_kurs, arek_netto, arek_brutto
                       FROM dbo.arek
                      WHERE arek_mandant = agru_mandant AND arek_key_agru = agru_key_agru AND arek_key_aaus = aaus_key_aaus
                        AND arek_ab <= $3::date AND arek_pos_ref >= COALESCE(abes_pos_ref, preis.arvk_pos_ref)
                      ORDER BY arek_pos_ref, arek_ab DESC
                      LIMIT 1) ek ON true
  LEFT JOIN dbo.akpo ON akpo_mandant = agru_mandant AND akpo_key_agru = agru_key_agru AND akpo_key_aaus = aaus_key_aaus
  LEFT JOIN dbo.lief ON lief_mandant = agru_mandant AND lief_key_lief = agru_key_lief
  LEFT JOIN dbo.trmk ON trmk_mandant = agru_mandant AND trmk_trademark = agru_trademark
  LEFT JOIN dbo.grps ON grps_mandant = agru_mandant AND grps_gg = agru_gg AND grps_pos_ref = COALESCE(abes_pos_ref, preis.arvk_pos_ref)
  LEFT JOIN dbo.sais ON sais_mandant = agru_mandant AND sais_key_saison = agru_key_saison
  LEFT JOIN dbo.fili ON fili_mandant = agru_mandant AND fili_key_fili = preis.arvk_key_fili
 WHERE agru_mandant = $1 AND agru_deldat IS NULL %s AND ($2 OR COALESCE(abes_m_bestand, 0) > 0)$q$,
        vctabname, abesfilialfilter, "where") USING mandant, ohnebestandladen, pmakvon;
    RETURN QUERY EXECUTE format('SELECT * FROM %I', vctabname);
END $$;

-- the positions of an action with their articles; the stock is summed over the stock rows that fall under the
-- position's price row (the action's own prices left out)
CREATE OR REPLACE FUNCTION dbo.CreateVorhandeneAktionsArtikelListe_IPOS(mandant integer, keypmak integer, abesfili text,
    "where" text, pmakvon timestamp, pmakbis timestamp, vctabname text)
    RETURNS SETOF dbo.crsagruliste LANGUAGE plpgsql AS $$
BEGIN
    EXECUTE format($q$
INSERT INTO %I
SELECT agru_mandant, agru_key_agru, aaus_key_aaus, pmap_pos_ref, pmap_key_fili,
       agru_anr, agru_bez, agru_warengrp, agru_libez, agru_matchcode, agru_branche, agru_erlebnis, agru_risiko, agru_memo,
       aaus_war_eing_dat, aaus_lianr, aaus_farbe, aaus_form, aaus_futter, aaus_lagerplatz, aaus_matr, aaus_absa, aaus_sohle,
       aaus_weite, aaus_bild_name,
       ek.arek_ek_waer, ek.arek_ek_lief, ek.arek_kurs, ek.arek_netto, ek.arek_brutto,
       preis.arvk_vk_soll, preis.arvk_mond, preis.vk_akt,
       CASE WHEN COALESCE(ek.arek_netto, 0) = 0 THEN 0 ELSE round(preis.vk_akt / ek.arek_netto, 2) END,
       preis.arvk_vk_redu, COALESCE(fili_fili, 0), preis.vk_akt,
       bestand.verkauft, bestand.leihgabe, bestand.transfer, bestand.pos_ref, bestand.key_fili, bestand.menge,
       akpo_abvk_proz, akpo_lieferant, akpo_scanbox, akpo_weggefallen_am,
       lief_kurz, trmk_trademark, trmk_bez, grps_groesse, grps_druck, sais_bez,
       COALESCE(bestand.menge, 0), COALESCE(bestand.dispo, 0), false,
       pmap_key_pmap, pmap_editor, pmap_editdat, pmap_vk_neu, pmap_kalkulation_neu, pmap_deldat, pmap_deleditor, pmap_reduziert,
       NULL, NULL, NULL, NULL, NULL
  FROM dbo.pmap
  JOIN dbo.agru ON agru_mandant = pmap_mandant AND agru_key_agru = pmap_key_agru
  JOIN dbo.aaus ON aaus_mandant = pmap_mandant AND aaus_key_agru = pmap_key_agru AND aaus_key_aaus = pmap_key_aaus
  LEFT JOIN LATERAL (SELECT arvk_vk_soll, arvk_vk_redu, arvk_mond, COALESCE(NULLIF(arvk_vk_redu, 0), arvk_vk_soll) AS vk_akt
                       FROM dbo.arvk
                      WHERE arvk_mandant = pmap_mandant AND arvk_key_agru = pmap_key_agru AND arvk_key_aaus = pmap_key_aaus
                        AND arvk_pos_ref = pmap_pos_ref AND arvk_key_fili = pmap_key_fili AND arvk_ab <= $3::date
                        AND arvk_key_pmak IS DISTINCT FROM pmap_key_pmak
                      ORDER BY arvk_ab DESC
                      LIMIT 1) preis ON true
  LEFT JOIN LATERAL (SELECT SUM(abes_m_verkauft) AS verkauft, SUM(abes_m_leihgabe) AS leihgabe, SUM(abes_m_transfer) AS transfer,
                            MIN(abes_pos_ref) AS pos_ref, MIN(abes_key_fili) AS key_fili, SUM(abes_m_bestand)::integer AS menge,
                            SUM(abes_m_dispo) AS dispo
                       FROM dbo.abes
                       JOIN LATERAL (SELECT arvk_pos_ref, arvk_key_fili
                                       FROM dbo.arvk
                                      WHERE arvk_mandant = abes_mandant AND arvk_key_agru = abes_key_agru AND arvk_key_aaus = abes_key_aaus
                                        AND arvk_key_fili IN (0, abes_key_fili) AND arvk_pos_ref >= abes_pos_ref
                                        AND arvk_ab <= $3::date AND arvk_key_pmak IS DISTINCT FROM pmap_key_pmak
                                      ORDER BY arvk_key_fili = abes_key_fili DESC, arvk_pos_ref, arvk_ab DESC
                                      LIMIT 1) zu ON true
                      WHERE abes_mandant = pmap_mandant AND abes_key_agru = pmap_key_agru AND abes_key_aaus = pmap_key_aaus
                        AND zu.arvk_pos_ref = pmap_pos_ref AND zu.arvk_key_fili = pmap_key_fili %s) bestand ON true
  LEFT JOIN LATERAL (SELECT arek_ek_waer, arek_ek_lief, arek_kurs, arek_netto, arek_brutto
                       FROM dbo.arek
                      WHERE arek_mandant = pmap_mandant AND arek_key_agru = pmap_key_agru AND arek_key_aaus = pmap_key_aaus
                        AND arek_ab <= $3::date AND arek_pos_ref >= pmap_pos_ref
                      ORDER BY arek_pos_ref, arek_ab DESC
                      LIMIT 1) ek ON true
  LEFT JOIN dbo.akpo ON akpo_mandant = agru_mandant AND akpo_key_agru = agru_key_agru AND akpo_key_aaus = aaus_key_aaus
  LEFT JOIN dbo.lief ON lief_mandant = agru_mandant AND lief_key_lief = agru_key_lief
  LEFT JOIN dbo.trmk ON trmk_mandant = agru_mandant AND trmk_trademark = agru_trademark
  LEFT JOIN dbo.grps ON grps_mandant = agru_mandant AND grps_gg = agru_gg AND grps_pos_ref = pmap_pos_ref
  LEFT JOIN dbo.sais ON sais_mandant = agru_mandant AND sais_key_saison = agru_key_saison
  LEFT JOIN dbo.fili ON fili_mandant = agru_mandant AND fili_key_fili = pmap_key_fili
 WHERE pmap_mandant = $1 AND pmap_key_pmak = $2 %s$q$,
        vctabname, abesfili, "where") USING mandant, keypmak, pmakvon;
    RETURN QUERY EXECUTE format('SELECT * FROM %I', vctabname);
END $$;

-- sell-through quote (sold * 100 / (sold + stock)) and profitability ((VK value - EK value of the sold) * 100 / gross EK
-- value) per article variant; the rows whose figures lie within the given bounds
CREATE OR REPLACE FUNCTION dbo.AddProfAndAqToAktionsArtikelliste(vimandant integer, vdvon timestamp, vdbis timestamp,
    vnaqvon numeric, vnaqbis numeric, vnprofvon numeric, vnprofbis numeric, vctabname text)
    RETURNS SETOF dbo.crsagruliste LANGUAGE plpgsql AS $$
BEGIN
    EXECUTE format($q$
UPDATE %I SET prof_vkwert = COALESCE(abes_m_verkauft, 0) * COALESCE(arvk_vk_akt, 0),
              prof_ekwert = COALESCE(abes_m_verkauft, 0) * COALESCE(arek_netto, 0),
              prof_btekwert = (COALESCE(abes_m_verkauft, 0) + COALESCE(abes_m_bestand, 0)) * COALESCE(arek_brutto, 0)$q$, vctabname);
    EXECUTE format($q$
UPDATE %1$I t SET abverkaufsquote = k.aq, profitability = k.prof
  FROM (SELECT agru_key_agru, aaus_key_aaus,
               CASE WHEN SUM(COALESCE(abes_m_verkauft, 0) + COALESCE(abes_m_bestand, 0)) = 0 THEN 0
                    ELSE SUM(COALESCE(abes_m_verkauft, 0)) * 100 / SUM(COALESCE(abes_m_verkauft, 0) + COALESCE(abes_m_bestand, 0)) END AS aq,
               CASE WHEN SUM(prof_btekwert) = 0 THEN 0
                    ELSE (SUM(prof_vkwert) - SUM(prof_ekwert)) * 100 / SUM(prof_btekwert) END AS prof
          FROM %1$I
         GROUP BY agru_key_agru, aaus_key_aaus) k
 WHERE t.agru_key_agru = k.agru_key_agru AND t.aaus_key_aaus = k.aaus_key_aaus$q$, vctabname);
    RETURN QUERY EXECUTE format($q$
SELECT * FROM %I
 WHERE ($1 IS NULL OR abverkaufsquote >= $1) AND ($2 IS NULL OR abverkaufsquote <= $2)
   AND ($3 IS NULL OR profitability >= $3) AND ($4 IS NULL OR profitability <= $4)
 ORDER BY agru_key_agru, aaus_key_aaus, arvk_key_fili, arvk_pos_ref, abes_key_fili, abes_pos_ref$q$, vctabname)
        USING vnaqvon, vnaqbis, vnprofvon, vnprofbis;
END $$;

-- closing an action: its positions' new prices become reduced sales prices from pmak_von, and from the day after pmak_bis
-- the price before comes back (both rows marked with the action, earlier ones of the action replaced); with a label
-- print job, the stock of the action's articles is added to the user's last job or, with neuerdruckjob, to a new one.
-- 0: done, 1: no such action.
CREATE OR REPLACE FUNCTION dbo.SWR_AktionsPreise_IPOS(mandant integer, userid integer, aktion integer, etikettentyp text,
    druckjoberstellen boolean, neuerdruckjob boolean) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE
    kopf dbo.pmak;
    job  integer;
BEGIN
    SELECT * INTO kopf FROM dbo.pmak WHERE pmak_mandant = mandant AND pmak_key_pmak = aktion;
    IF NOT FOUND THEN
        RETURN 1;
    END IF;
    DELETE FROM dbo.arvk WHERE arvk_mandant = mandant AND arvk_key_pmak = aktion;
    INSERT INTO dbo.arvk (arvk_mandant, arvk_key_agru, arvk_key_aaus, arvk_pos_ref, arvk_key_fili, arvk_ab, arvk_vk_soll,
                          arvk_vk_redu, arvk_mond, arvk_key_pmak)
    SELECT pmap_mandant, pmap_key_agru, pmap_key_aaus, pmap_pos_ref, pmap_key_fili, tag.ab, alt.arvk_vk_soll,
           CASE WHEN tag.beginn THEN pmap_vk_neu ELSE alt.arvk_vk_redu END, alt.arvk_mond, aktion
      FROM dbo.pmap
     CROSS JOIN (VALUES (kopf.pmak_von::date, kopf.pmak_von::date, true),
                        (kopf.pmak_bis::date + 1, kopf.pmak_bis::date, false)) tag(ab, stichtag, beginn)
      JOIN LATERAL (SELECT arvk_vk_soll, arvk_vk_redu, arvk_mond
                      FROM dbo.arvk
                     WHERE arvk_mandant = pmap_mandant AND arvk_key_agru = pmap_key_agru AND arvk_key_aaus = pmap_key_aaus
                       AND arvk_pos_ref = pmap_pos_ref AND arvk_key_fili = pmap_key_fili AND arvk_ab <= tag.stichtag
                     ORDER BY arvk_ab DESC
                     LIMIT 1) alt ON true
     WHERE pmap_mandant = mandant AND pmap_key_pmak = aktion AND pmap_deldat IS NULL AND tag.ab IS NOT NULL
    ON CONFLICT (arvk_mandant, arvk_key_agru, arvk_key_aaus, arvk_pos_ref, arvk_key_fili, arvk_ab)
    DO UPDATE SET arvk_vk_redu = EXCLUDED.arvk_vk_redu, arvk_key_pmak = EXCLUDED.arvk_key_pmak;
    IF druckjoberstellen THEN
        SELECT MAX(etdj_nummer) INTO job FROM dbo.etdj WHERE etdj_mandant = mandant AND etdj_userid = userid;
        IF job IS NULL OR neuerdruckjob THEN
            SELECT COALESCE(MAX(etdj_nummer), 0) + 1 INTO job FROM dbo.etdj WHERE etdj_mandant = mandant;
        END IF;
        INSERT INTO dbo.etdj (etdj_mandant, etdj_nummer, etdj_userid, etdj_etikettentyp, etdj_key_fili, etdj_key_agru,
                              etdj_key_aaus, etdj_pos_ref, etdj_menge)
        SELECT abes_mandant, job, userid, etikettentyp, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand
          FROM dbo.abes
         WHERE abes_mandant = mandant AND abes_m_bestand > 0
           AND EXISTS (SELECT 1 FROM dbo.pmap
                        WHERE pmap_mandant = abes_mandant AND pmap_key_pmak = aktion AND pmap_deldat IS NULL
                          AND pmap_key_agru = abes_key_agru AND pmap_key_aaus = abes_key_aaus AND pmap_key_fili IN (0, abes_key_fili));
    END IF;
    RETURN 0;
END $$;

-- after a date change: a closed action (status 7) writes its prices anew for the new dates
CREATE OR REPLACE FUNCTION dbo.SWR_AktionsPreise_Aktualisieren_IPOS(mandant integer, userid integer, aktion integer)
    RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM dbo.pmak WHERE pmak_mandant = mandant AND pmak_key_pmak = aktion AND pmak_status = 7) THEN
        RETURN dbo.SWR_AktionsPreise_IPOS(mandant, userid, aktion, NULL, false, false);
    END IF;
    RETURN 0;
END $$;

-- the labelling list of an action: per position and branch with stock the sizes ("size::quantity@@"), the quantity, the
-- price before the action and the new one, in the order @Sortierung (an ORDER BY text)
CREATE OR REPLACE FUNCTION dbo.ErmittleReportAktionsArtikelListe_IPOS(mandant integer, keypmak integer, sortierung text)
    RETURNS TABLE (agru_key_agru integer, aaus_key_aaus smallint, agru_anr text, agru_matchcode integer, aaus_lianr text,
                   agru_libez text, pmak_memo text, lief_lief integer, lief_kurz text, fili_fili numeric, fili_kurz text,
                   grsp_druck_von text, grsp_druck_bis text, arvk_vk_akt numeric, pmap_vk_neu numeric, abes_m_bestand integer,
                   farb_farbe text, farb_bez text, weit_weite text, weit_bez text, trmk_trademark text, trmk_bez text,
                   erle_erlebnis text, erle_bez text, sais_saison smallint, sais_bez text, wgru_warengrp text, wgru_kurz text,
                   pmap_key_pmap integer, aaus_bild_name text, sortiment text, pmap_pos_ref smallint)
    LANGUAGE plpgsql AS $$
BEGIN
    RETURN QUERY EXECUTE format($q$
SELECT agru_key_agru, aaus_key_aaus, agru_anr::text, agru_matchcode, aaus_lianr::text, agru_libez::text, pmak_memo, lief_lief,
       lief_kurz::text, fili_fili, fili_kurz::text, bestand.groesse_von, bestand.groesse_bis, preis.vk_akt AS arvk_vk_akt,
       pmap_vk_neu, bestand.menge AS abes_m_bestand, farb_farbe::text, farb_bez::text, weit_weite::text, weit_bez::text,
       trmk_trademark::text, trmk_bez::text, erle_erlebnis::text, erle_bez::text, sais_saison, sais_bez::text,
       wgru_warengrp::text, wgru_kurz::text, pmap_key_pmap, aaus_bild_name::text, bestand.sortiment, pmap_pos_ref
  FROM dbo.pmap
  JOIN dbo.pmak ON pmak_mandant = pmap_mandant AND pmak_key_pmak = pmap_key_pmak
  JOIN dbo.agru ON agru_mandant = pmap_mandant AND agru_key_agru = pmap_key_agru
  JOIN dbo.aaus ON aaus_mandant = pmap_mandant AND aaus_key_agru = pmap_key_agru AND aaus_key_aaus = pmap_key_aaus
  LEFT JOIN LATERAL (SELECT COALESCE(NULLIF(arvk_vk_redu, 0), arvk_vk_soll) AS vk_akt
                       FROM dbo.arvk
                      WHERE arvk_mandant = pmap_mandant AND arvk_key_agru = pmap_key_agru AND arvk_key_aaus = pmap_key_aaus
                        AND arvk_pos_ref = pmap_pos_ref AND arvk_key_fili = pmap_key_fili AND arvk_ab <= pmak_von::date
                        AND arvk_key_pmak IS DISTINCT FROM pmap_key_pmak
                      ORDER BY arvk_ab DESC
                      LIMIT 1) preis ON true
  JOIN LATERAL (SELECT abes_key_fili AS key_fili, SUM(abes_m_bestand)::integer AS menge,
                       string_agg(COALESCE(grps_druck, abes_pos_ref::text) || '::' || abes_m_bestand::integer || '@@', '' ORDER BY abes_pos_ref) AS sortiment,
                       (array_agg(grps_druck::text ORDER BY abes_pos_ref))[1] AS groesse_von,
                       (array_agg(grps_druck::text ORDER BY abes_pos_ref DESC))[1] AS groesse_bis
                  FROM dbo.abes
                  JOIN LATERAL (SELECT arvk_pos_ref, arvk_key_fili
                                  FROM dbo.arvk
                                 WHERE arvk_mandant = abes_mandant AND arvk_key_agru = abes_key_agru AND arvk_key_aaus = abes_key_aaus
                                   AND arvk_key_fili IN (0, abes_key_fili) AND arvk_pos_ref >= abes_pos_ref
                                   AND arvk_ab <= pmak_von::date AND arvk_key_pmak IS DISTINCT FROM pmap_key_pmak
                                 ORDER BY arvk_key_fili = abes_key_fili DESC, arvk_pos_ref, arvk_ab DESC
                                 LIMIT 1) zu ON true
                  LEFT JOIN dbo.grps ON grps_mandant = abes_mandant AND grps_gg = agru_gg AND grps_pos_ref = abes_pos_ref
                 WHERE abes_mandant = pmap_mandant AND abes_key_agru = pmap_key_agru AND abes_key_aaus = pmap_key_aaus
                   AND abes_m_bestand > 0 AND zu.arvk_pos_ref = pmap_pos_ref AND zu.arvk_key_fili = pmap_key_fili
                 GROUP BY abes_key_fili) bestand ON true
  LEFT JOIN dbo.lief ON lief_mandant = agru_mandant AND lief_key_lief = agru_key_lief
  LEFT JOIN dbo.fili ON fili_mandant = pmap_mandant AND fili_key_fili = bestand.key_fili
  LEFT JOIN dbo.farb ON farb_mandant = aaus_mandant AND farb_farbe = aaus_farbe
  LEFT JOIN dbo.weit ON weit_mandant = aaus_mandant AND weit_weite = aaus_weite
  LEFT JOIN dbo.trmk ON trmk_mandant = agru_mandant AND trmk_trademark = agru_trademark
  LEFT JOIN dbo.erle ON erle_mandant = agru_mandant AND erle_erlebnis = agru_erlebnis
  LEFT JOIN dbo.sais ON sais_mandant = agru_mandant AND sais_key_saison = agru_key_saison
  LEFT JOIN dbo.wgru ON wgru_mandant = agru_mandant AND wgru_warengrp = agru_warengrp
 WHERE pmap_mandant = $1 AND pmap_key_pmak = $2 AND pmap_deldat IS NULL %s$q$, sortierung) USING mandant, keypmak;
END $$;

-- Standardbridge import: the rows of an imported CSV file (brik: the file), the import defaults per supplier (lein, 0 = all),
-- the business areas (gebe: Fedas or not) and the Fedas subgroups (funt)
CREATE TABLE dbo.brie (
    brie_key_brie            integer PRIMARY KEY,
    brie_key_brik            integer  NOT NULL,
    brie_key_lief            integer  NOT NULL DEFAULT 0,
    brie_key_agru            integer  NOT NULL DEFAULT 0,
    brie_key_saison          integer,
    brie_sais_sais           smallint,
    brie_importstatus        smallint NOT NULL DEFAULT 0,
    brie_fehlermeldung       text,
    brie_originalzeile       text,
    brie_hersteller_nr       numeric(6, 0),
    brie_hersteller_bez      varchar(50),
    brie_hersteller_gln      varchar(14),
    brie_anr                 varchar(16),
    brie_hersteller_anr      varchar(50),
    brie_vedes_anr           varchar(50),
    brie_modell              varchar(30),
    brie_gg                  varchar(7),
    brie_ek_brutto           numeric(12, 2) NOT NULL DEFAULT 0,
    brie_ek_netto            numeric(12, 2),
    brie_vk_soll             numeric(12, 2),
    brie_vk_redu             numeric(12, 2),
    brie_uvp                 numeric(12, 2),
    brie_mwst_proz           numeric(5, 2),
    brie_warengrp            varchar(6),
    brie_bildname            varchar(20),
    brie_matchcode           integer,
    brie_groesse             varchar(4),
    brie_grps_druck          varchar(7),
    brie_grps_int_pos        integer,
    brie_hersteller_gtin     varchar(14),
    brie_etikettenbarcode    varchar(50),
    brie_filiale             numeric(4, 0),
    brie_bestand             integer,
    brie_weit_weite          varchar(4),
    brie_weit_bez            varchar(25),
    brie_erle_erlebnis       varchar(3),
    brie_erle_bez            varchar(25),
    brie_absa_absa           varchar(3),
    brie_absa_bez            varchar(25),
    brie_form_form           varchar(3),
    brie_form_bez            varchar(25),
    brie_sohl_sohle          varchar(3),
    brie_sohl_bez            varchar(25),
    brie_futt_futter         varchar(3),
    brie_futt_bez            varchar(25),
    brie_matr_matr           varchar(3),
    brie_matr_bez            varchar(25),
    brie_farb_farbe          varchar(3),
    brie_farb_bez            varchar(25),
    brie_saisonname          varchar(8),
    brie_original_fabbez     varchar(50),
    brie_original_matrbez    varchar(50),
    brie_trmk_trademark      varchar(4),
    brie_trmk_bez            varchar(35),
    brie_stkz_stkz           varchar(6),
    brie_stkz_bez            varchar(25),
    brie_kond_kond           varchar(6),
    brie_kond_bez            varchar(50),
    brie_festpreis           boolean NOT NULL DEFAULT false,
    brie_kein_etikett        boolean NOT NULL DEFAULT false,
    brie_sortiert            boolean NOT NULL DEFAULT false,
    brie_min_bestellwert     numeric(12, 2),
    brie_min_bestellmenge    integer,
    brie_ek_abwicklung       varchar(150),
    brie_shoptext            text,
    brie_onlineartikel       boolean NOT NULL DEFAULT false,
    brie_etiketten_typ       varchar(49),
    brie_werbemittel         varchar(30),
    brie_serv_bez            varchar(50),
    brie_bemerkung           text,
    brie_serv_serv           varchar(6),
    brie_key_serv            integer,
    brie_key_stkz            integer,
    brie_key_kond            integer,
    brie_fedasrefgg          varchar(7),
    brie_fedasherkunft       smallint,
    brie_mandant smallint NOT NULL DEFAULT 1,
    brie_key_aaus smallint NOT NULL DEFAULT 0,
    brie_selviro_anr         varchar(16),
    brie_pos_ref             smallint NOT NULL DEFAULT 0,
    brie_editor              integer  NOT NULL DEFAULT 0,
    brie_editdat             timestamp
);

CREATE TABLE dbo.brik (
    brik_key_brik                         integer PRIMARY KEY,
    brik_mandant                          smallint NOT NULL,
    brik_dateiname                        varchar(255),
    brik_importstatus                     smallint NOT NULL DEFAULT 0,
    brik_anzahl_datensaetze               integer NOT NULL DEFAULT 0,
    brik_anzahl_artikel                   integer NOT NULL DEFAULT 0,
    brik_anzahl_artikel_plus_groesse      integer NOT NULL DEFAULT 0,
    brik_anzahl_bilder                    integer NOT NULL DEFAULT 0,
    brik_anzahl_hersteller                integer NOT NULL DEFAULT 0,
    brik_bestand_menge                    numeric(14, 2) NOT NULL DEFAULT 0,
    brik_bestand_ek_brutto_wert           numeric(14, 2) NOT NULL DEFAULT 0,
    brik_bestand_ek_netto_wert            numeric(14, 2) NOT NULL DEFAULT 0,
    brik_bestand_vk_soll_wert             numeric(14, 2) NOT NULL DEFAULT 0,
    brik_bestand_vk_redu_wert             numeric(14, 2) NOT NULL DEFAULT 0,
    brik_anzahl_fehlerhafte_gtins         integer NOT NULL DEFAULT 0,
    brik_anzahl_fehlerhafte_positionen    integer NOT NULL DEFAULT 0,
    brik_anzahl_ohne_ek_brutto            integer NOT NULL DEFAULT 0,
    brik_anzahl_ohne_groesse              integer NOT NULL DEFAULT 0,
    brik_anzahl_ohne_hersteller           integer NOT NULL DEFAULT 0,
    brik_anzahl_ohne_saison               integer NOT NULL DEFAULT 0,
    brik_anzahl_ohne_vk_soll              integer NOT NULL DEFAULT 0,
    brik_anzahl_ohne_wg                   integer NOT NULL DEFAULT 0,
    brik_anzahl_bereits_erstellte_artikel integer NOT NULL DEFAULT 0,
    brik_editor                           integer NOT NULL DEFAULT 0,
    brik_editdat                          timestamp
);

-- the matchcode counter of a Mandant (AmgcRefeUpdater sets it to the highest agru_matchcode)
CREATE TABLE dbo.refe_agmc (
    refe_mandant smallint PRIMARY KEY,
    refe_zaehler integer NOT NULL DEFAULT 0
);

CREATE TABLE dbo.lein (
    lein_key_lief     integer PRIMARY KEY,
    lein_default_farb varchar(3),
    lein_default_matr varchar(3),
    lein_default_wgru varchar(6),
    lein_einheitlicher_liefertermin boolean NOT NULL DEFAULT false
);

CREATE TABLE dbo.gebe (
    gebe_key_gebe smallint PRIMARY KEY,
    gebe_fedas    boolean,
    gebe_len_wgru smallint,
    gebe_mandant smallint NOT NULL DEFAULT 1
);

CREATE TABLE dbo.funt (
    funt_fkat varchar(1) NOT NULL,
    funt_ferl varchar(2) NOT NULL,
    funt_fhpt varchar(2) NOT NULL,
    funt_funt varchar(1) NOT NULL,
    PRIMARY KEY (funt_fkat, funt_ferl, funt_fhpt, funt_funt)
);

-- transfers between branches. lsbk is an article delivery note (its number, the package it travels in, booking kind 5 =
-- direct branch transfer), lsbp its sizes: shipped quantity, still in transit (lsbp_menge_offen), StatusTransfer, last posting.
CREATE TABLE dbo.lsbk (
    lsbk_mandant  smallint    NOT NULL,
    lsbk_key_lsbk integer     NOT NULL,
    lsbk_nummer   varchar(20),
    lsbk_paket    varchar(20),
    lsbk_anlage   timestamp,
    lsbk_userid   varchar(30),
    lsbk_buchart  smallint    NOT NULL DEFAULT 0,
    PRIMARY KEY (lsbk_mandant, lsbk_key_lsbk)
);

CREATE TABLE dbo.lsbp (
    lsbp_mandant      smallint NOT NULL,
    lsbp_key_lsbp     integer  NOT NULL,
    lsbp_key_lsbk     integer  NOT NULL,
    lsbp_von_key_fili integer  NOT NULL,
    lsbp_an_key_fili  integer  NOT NULL,
    lsbp_key_agru     integer  NOT NULL,
    lsbp_key_aaus     smallint NOT NULL,
    lsbp_pos_ref      smallint NOT NULL,
    lsbp_menge        integer  NOT NULL DEFAULT 0,
    lsbp_menge_offen  integer  NOT NULL DEFAULT 0,
    lsbp_status       smallint NOT NULL DEFAULT 1,
    lsbp_budat        timestamp,
    PRIMARY KEY (lsbp_mandant, lsbp_key_lsbp)
);

CREATE TABLE dbo.lsbd (
    lsbd_mandant  smallint NOT NULL,
    lsbd_key_lsbd integer  NOT NULL,
    PRIMARY KEY (lsbd_mandant, lsbd_key_lsbd)
);

-- stock per branch and size; abes_m_dispo are open dispos, abes_m_bestand the stock

-- goods movements of a posting, collected per computer (the WabeFueller classes)
CREATE TABLE dbo.wabe (
    wabe_referenz     varchar(40)   PRIMARY KEY,
    wabe_pcname       varchar(64)   NOT NULL,
    wabe_von_key_fili integer,
    wabe_an_key_fili  integer,
    wabe_key_agru     integer,
    wabe_key_aaus     smallint,
    wabe_pos_ref      smallint,
    wabe_bkor_nummer  integer,
    wabe_bebw_nummer  integer,
    wabe_menge        numeric(12,3),
    wabe_budat        timestamp,
    wabe_key_pers     integer,
    wabe_buchung_ok   boolean       NOT NULL DEFAULT false
);

-- print-job lines the print client reads (DruckjobErzeuger): E labels, K record card, L delivery note; one job per drjo_jobnr
CREATE TABLE dbo.drjo (
    drjo_mandant      smallint      NOT NULL,
    drjo_key_drjo     integer       NOT NULL,
    drjo_jobnr        integer       NOT NULL,
    drjo_userid       varchar(30),
    drjo_drucktyp     smallint      NOT NULL,
    drjo_art          varchar(1)    NOT NULL,
    drjo_etikettentyp varchar(40),
    drjo_key_agru     integer       NOT NULL,
    drjo_key_aaus     smallint      NOT NULL,
    drjo_key_fili     integer       NOT NULL DEFAULT 0,
    drjo_pos_ref      smallint      NOT NULL DEFAULT 0,
    drjo_menge        numeric(12,3) NOT NULL DEFAULT 0,
    PRIMARY KEY (drjo_mandant, drjo_key_drjo)
);

-- orders (head bkop, positions bpag per branch and size)

-- the Mandant's short name and the users' logins (transfer report), the request log (errors of background postings)

CREATE TABLE dbo.reql (
    reql_mandant   smallint NOT NULL,
    reql_key_reql  integer  NOT NULL,
    reql_exception text,
    PRIMARY KEY (reql_mandant, reql_key_reql)
);

-- fixed assortment of an order article per size (bafs_fs_name empty or 'FREI': free allocation)
CREATE TABLE dbo.bafs (
    bafs_mandant smallint NOT NULL,
    bafs_bestnr  integer  NOT NULL,
    bafs_lfd_nr  smallint NOT NULL,
    bafs_pos_ref smallint NOT NULL,
    bafs_fs_nr   integer  NOT NULL DEFAULT 0,
    bafs_fs_name varchar(20),
    bafs_menge   numeric(12,3),
    PRIMARY KEY (bafs_mandant, bafs_bestnr, bafs_lfd_nr, bafs_pos_ref)
);

-- discount calculation of an article booked with a dispo (AvwRabattSpeicherer; key from schl 'prak')
CREATE TABLE dbo.prak (
    prak_mandant  smallint     NOT NULL,
    prak_key_prak integer      NOT NULL,
    prak_posnr    smallint     NOT NULL,
    prak_key_agru integer      NOT NULL,
    prak_bez      varchar(40),
    prak_rabatt   numeric(6,2) NOT NULL DEFAULT 0,
    prak_additiv  boolean      NOT NULL DEFAULT false,
    PRIMARY KEY (prak_mandant, prak_key_prak, prak_posnr)
);

-- marketplace price actions: head (mpak) and an article variant on a marketplace in it (mpap)
CREATE TABLE dbo.mpak (
    mpak_mandant                smallint  NOT NULL,
    mpak_key_mpak               integer   NOT NULL,
    mpak_nummer                 integer   NOT NULL,
    mpak_von                    timestamp NOT NULL,
    mpak_bis                    timestamp,
    mpak_status                 smallint  NOT NULL DEFAULT 0,
    mpak_filter                 text,
    mpak_nos                    smallint  NOT NULL DEFAULT 0,
    mpak_ohne_bestand_laden     boolean   NOT NULL DEFAULT false,
    mpak_aktive_artikel_in_mapl boolean   NOT NULL DEFAULT false,
    mpak_zeitraum_von           timestamp,
    mpak_zeitraum_bis           timestamp,
    mpak_aq_von                 numeric(12, 2),
    mpak_aq_bis                 numeric(12, 2),
    mpak_profitability_von      numeric(12, 2),
    mpak_profitability_bis      numeric(12, 2),
    mpak_uebernahmedatum        timestamp,
    PRIMARY KEY (mpak_mandant, mpak_key_mpak)
);

CREATE TABLE dbo.mpap (
    mpap_mandant         smallint NOT NULL,
    mpap_key_mpak        integer  NOT NULL,
    mpap_key_mpap        integer  NOT NULL,
    mpap_key_agru        integer  NOT NULL,
    mpap_key_aaus        smallint NOT NULL,
    mpap_key_mapl        integer  NOT NULL,
    mpap_ek_brutto       numeric(12, 2) NOT NULL DEFAULT 0,
    mpap_ek_netto        numeric(12, 2) NOT NULL DEFAULT 0,
    mpap_vk_akt          numeric(12, 2) NOT NULL DEFAULT 0,
    mpap_vk_mp           numeric(12, 2),
    mpap_vk_neu          numeric(12, 2),
    mpap_kalkulation     numeric(12, 2) NOT NULL DEFAULT 0,
    mpap_neu_kalkulation numeric(12, 2),
    mpap_bestand         integer  NOT NULL DEFAULT 0,
    mpap_aq_prozent      numeric(12, 2) NOT NULL DEFAULT 0,
    mpap_prof_prozent    numeric(12, 2) NOT NULL DEFAULT 0,
    mpap_weggefallen_am  timestamp,
    PRIMARY KEY (mpap_mandant, mpap_key_mpap)
);

-- article variants listed on a marketplace
CREATE TABLE dbo.ampl (
    ampl_mandant  smallint NOT NULL,
    ampl_key_agru integer  NOT NULL,
    ampl_key_aaus smallint NOT NULL,
    ampl_key_mapl integer  NOT NULL,
    PRIMARY KEY (ampl_mandant, ampl_key_agru, ampl_key_aaus, ampl_key_mapl)
);

-- list settings: the columns of a list type
CREATE TABLE dbo.ferg (
    ferg_mandant        smallint NOT NULL,
    ferg_key_ferg       integer  NOT NULL,
    ferg_listentyp      varchar(10),
    ferg_listenreferenz smallint NOT NULL,
    ferg_sichtbar       boolean  NOT NULL DEFAULT true,
    PRIMARY KEY (ferg_mandant, ferg_key_ferg, ferg_listenreferenz)
);

-- master data that the Standardbridge import creates or completes (besides absa, erle, farb, form, futt, matr,
-- sohl, weit, trmk, wgru, kond and lief above): services, assortment codes, the supplier's address, VAT codes, and the
-- size runs made from FEDAS size runs
CREATE TABLE dbo.serv (
    serv_mandant  smallint NOT NULL,
    serv_key_serv integer  NOT NULL,
    serv_serv     varchar(6),
    serv_bez      varchar(50),
    serv_editor   smallint NOT NULL DEFAULT 0,
    serv_editdat  timestamp,
    PRIMARY KEY (serv_mandant, serv_key_serv)
);

CREATE TABLE dbo.stkz (
    stkz_mandant  smallint NOT NULL,
    stkz_key_stkz integer  NOT NULL,
    stkz_stkz     varchar(6),
    stkz_bez      varchar(25),
    stkz_editor   smallint NOT NULL DEFAULT 0,
    stkz_editdat  timestamp,
    PRIMARY KEY (stkz_mandant, stkz_key_stkz)
);

CREATE TABLE dbo.adre (
    adre_key_adre   integer PRIMARY KEY,
    adre_ansart     smallint,
    adre_typ        smallint,
    adre_land       varchar(3),
    adre_name1      varchar(60),
    adre_name2      varchar(60),
    adre_memo       text,
    adre_editor     smallint NOT NULL DEFAULT 0,
    adre_editdat    timestamp,
    adre_anrede     varchar(30),
    adre_strasse    varchar(60),
    adre_pofa       varchar(20),
    adre_plz        varchar(10),
    adre_plzpofa    varchar(10),
    adre_ort        varchar(40),
    adre_telefon    varchar(30),
    adre_telefax    varchar(30),
    adre_internet   varchar(100),
    adre_email      varchar(100),
    adre_anre       smallint,
    adre_titel      varchar(30),
    adre_infix      varchar(20),
    adre_pofa_ort   varchar(40),
    adre_hausnummer varchar(10),
    adre_mobiltel   varchar(30),
    adre_initials   varchar(10),
    adre_kategorie  smallint
);

CREATE TABLE dbo.mwkz (
    mwkz_key_mwkz smallint PRIMARY KEY,
    mwkz_mwst_typ smallint,
    mwkz_auswaehlbar boolean NOT NULL DEFAULT true,
    mwkz_bez      varchar(30)
);

CREATE TABLE dbo.kalk (
    kalk_mandant     smallint NOT NULL,
    kalk_key_kalk    integer  NOT NULL,
    kalk_key_lief    integer  NOT NULL DEFAULT 0,
    kalk_warengrp    varchar(10) NOT NULL DEFAULT '',
    kalk_ek_bis      numeric(12,2) NOT NULL,
    kalk_kalkulation numeric(12,2) NOT NULL,
    PRIMARY KEY (kalk_mandant, kalk_key_kalk)
);

CREATE TABLE dbo.prlp (
    prlp_mandant  smallint NOT NULL,
    prlp_key_prlp integer  NOT NULL,
    prlp_prlg     varchar(10) NOT NULL,
    prlp_vk_bis   numeric(12,2) NOT NULL,
    PRIMARY KEY (prlp_mandant, prlp_key_prlp)
);

CREATE TABLE dbo.mwst (
    mwst_key_mwst integer  PRIMARY KEY,
    mwst_key_mwkz smallint NOT NULL,
    mwst_proz     numeric(5,2) NOT NULL,
    mwst_ab       timestamp NOT NULL,
    mwst_land     varchar(3)
);

CREATE TABLE dbo.grga (
    grga_mandant     smallint   NOT NULL,
    grga_gg          varchar(7) NOT NULL,
    grga_gg_herkunft varchar(7) NOT NULL,
    grga_fedasrefgg  varchar(7),
    grga_herkunft    smallint,
    grga_editor      smallint   NOT NULL DEFAULT 0,
    grga_editdat     timestamp,
    PRIMARY KEY (grga_mandant, grga_gg)
);

-- SWR_ErzeugeFedasGg: the size run of the Standardbridge fedasgg (from herkunft, referring to fedasrefgg) gets its own
-- size run: the next number from the key counter (schl, table grga) unless it has one; returns 0 (done)
CREATE OR REPLACE FUNCTION dbo.SWR_ErzeugeFedasGg(mandant integer, userid integer, fedasgg text, fedasrefgg text, herkunft integer)
    RETURNS integer LANGUAGE plpgsql AS $$
DECLARE
    neu integer;
BEGIN
    IF EXISTS (SELECT 1 FROM dbo.grga WHERE grga_mandant = mandant AND grga_gg_herkunft = fedasgg) THEN
        RETURN 0;
    END IF;
    INSERT INTO dbo.schl (schl_mandant, schl_tabelle, schl_letzter) VALUES (mandant, 'grga', 1)
        ON CONFLICT (schl_mandant, schl_tabelle) DO UPDATE SET schl_letzter = schl.schl_letzter + 1
        RETURNING schl_letzter INTO neu;
    INSERT INTO dbo.grga (grga_mandant, grga_gg, grga_gg_herkunft, grga_fedasrefgg, grga_herkunft, grga_editor, grga_editdat)
        VALUES (mandant, neu::text, fedasgg, fedasrefgg, herkunft, userid, now());
    RETURN 0;
END $$;

-- FEDAS: warengroup per FEDAS code (fwgr), article genders (ages); document positions (blgp)
CREATE TABLE dbo.fwgr (
    fwgr_mandant  smallint   NOT NULL,
    fwgr_fedas    varchar(6) NOT NULL,
    fwgr_warengrp varchar(10),
    PRIMARY KEY (fwgr_mandant, fwgr_fedas)
);

CREATE TABLE dbo.ages (
    ages_mandant    smallint NOT NULL,
    ages_geschlecht integer  NOT NULL,
    PRIMARY KEY (ages_mandant, ages_geschlecht)
);

CREATE TABLE dbo.blgp (
    blgp_mandant  smallint NOT NULL,
    blgp_key_blgp integer  NOT NULL,
    blgp_key_agru integer  NOT NULL,
    blgp_erledigt boolean  NOT NULL DEFAULT false,
    blgp_key_blgk integer,
    blgp_key_aaus smallint,
    blgp_pos_ref  smallint,
    blgp_menge    integer,
    blgp_vk_akt   numeric(12,2),
    blgp_vk_soll  numeric(12,2),
    PRIMARY KEY (blgp_mandant, blgp_key_blgp)
);

-- NOS settings (nose per supplier, nosl per article, noei properties)
CREATE TABLE dbo.nose (
    nose_mandant     smallint NOT NULL,
    nose_key_lief    integer  NOT NULL,
    nose_aktiv       boolean  NOT NULL DEFAULT false,
    nose_start_datum timestamp NOT NULL,
    nose_end_datum   timestamp,
    PRIMARY KEY (nose_mandant, nose_key_lief)
);

CREATE TABLE dbo.nosl (
    nosl_mandant           smallint NOT NULL,
    nosl_key_agru          integer  NOT NULL,
    nosl_key_aaus          smallint NOT NULL,
    nosl_key_lief          integer  NOT NULL,
    nosl_ohne_startvorgang boolean  NOT NULL DEFAULT false,
    nosl_editor            smallint,
    nosl_editdat           timestamp,
    PRIMARY KEY (nosl_mandant, nosl_key_agru, nosl_key_aaus)
);

CREATE TABLE dbo.noei (
    noei_mandant     smallint    NOT NULL,
    noei_key_noei    integer     NOT NULL,
    noei_eigenschaft varchar(40) NOT NULL,
    PRIMARY KEY (noei_mandant, noei_key_noei)
);

CREATE TABLE dbo.nosm (
    nosm_mandant                 smallint NOT NULL,
    nosm_key_lief                integer  NOT NULL,
    nosm_aktiv                   boolean  NOT NULL DEFAULT false,
    nosm_pro_filiale_ein_auftrag boolean  NOT NULL DEFAULT false,
    nosm_vpe_aufrunden           boolean  NOT NULL DEFAULT false,
    PRIMARY KEY (nosm_mandant, nosm_key_lief)
);

-- supplier order numbers of order positions per branch and size (BplaAktualisierer, BplaImplementation.LoescheFuer)
CREATE TABLE dbo.bpla (
    bpla_mandant              smallint NOT NULL,
    bpla_bestnr               integer  NOT NULL,
    bpla_lfd_nr               integer  NOT NULL,
    bpla_key_agru             integer  NOT NULL,
    bpla_key_aaus             smallint NOT NULL,
    bpla_key_fili             integer  NOT NULL,
    bpla_pos_ref              smallint NOT NULL,
    bpla_auftragsnr_lieferant varchar(40)
);

-- selections of a till (articles handed out on approval until returned; AwalImplementation, the till's AuswahlVerarbeiter)
CREATE TABLE dbo.awal (
    awal_mandant         smallint      NOT NULL,
    awal_key_fili        integer       NOT NULL,
    awal_kasse           smallint      NOT NULL,
    awal_key_kast        integer       NOT NULL,
    awal_bonnr           integer       NOT NULL,
    awal_bonpos          integer       NOT NULL,
    awal_key_agru        integer       NOT NULL DEFAULT 0,
    awal_key_aaus        smallint,
    awal_pos_ref         smallint,
    awal_menge           numeric(12,3) NOT NULL DEFAULT 0,
    awal_menge_offen     numeric(12,3) NOT NULL DEFAULT 0,
    awal_offen           boolean,
    awal_vk_akt          numeric(12,2) NOT NULL DEFAULT 0,
    awal_vk_soll         numeric(12,2) NOT NULL DEFAULT 0,
    awal_ausgabe_datum   timestamp,
    awal_rueckgabe_datum timestamp,
    awal_belegnummer     varchar(40),
    PRIMARY KEY (awal_mandant, awal_key_fili, awal_kasse, awal_key_kast, awal_bonnr, awal_bonpos)
);

-- dkar and dlie (DkarImplementation, DlieImplementation); the code names only mandant and key
CREATE TABLE dbo.dkar (
    dkar_mandant  smallint NOT NULL,
    dkar_key_dkar integer  NOT NULL,
    PRIMARY KEY (dkar_mandant, dkar_key_dkar)
);
CREATE TABLE dbo.dlie (
    dlie_mandant  smallint NOT NULL,
    dlie_key_dlie integer  NOT NULL,
    PRIMARY KEY (dlie_mandant, dlie_key_dlie)
);

-- Return slips: a printed slip to a supplier; its key is the return number (key generator "rvwb").
CREATE TABLE dbo.rvwb (
    rvwb_mandant        smallint NOT NULL,
    rvwb_key_rvwb       integer  NOT NULL,
    rvwb_retourenart    smallint NOT NULL DEFAULT 0,
    rvwb_druckdatum     timestamp NOT NULL,
    rvwb_druckart       smallint NOT NULL DEFAULT 0,
    rvwb_key_lief       integer  NOT NULL,
    rvwb_lief_ansart    smallint NOT NULL DEFAULT 0,
    rvwb_key_absender   integer  NOT NULL DEFAULT 0,
    rvwb_filialweise    boolean  NOT NULL DEFAULT false,
    rvwb_retourennummer varchar(20),
    rvwb_editor         smallint NOT NULL DEFAULT 0,
    rvwb_editdat        timestamp,
    PRIMARY KEY (rvwb_mandant, rvwb_key_rvwb)
);

-- columns the MAS feature takeover copies (agru/aaus/attr) and the active flag of a marketplace
ALTER TABLE dbo.agru
    ADD COLUMN agru_valuta smallint,
    ADD COLUMN agru_ursprungsland varchar(60),
    ADD COLUMN agru_key_lief_bevorzugt integer;
ALTER TABLE dbo.aaus
    ADD COLUMN aaus_eigenschaft1 varchar(60),
    ADD COLUMN aaus_eigenschaft2 varchar(60),
    ADD COLUMN aaus_abschlag numeric(9,2),
    ADD COLUMN aaus_lagernum varchar(60),
    ADD COLUMN aaus_post_it varchar(60);
ALTER TABLE dbo.attr
    ADD COLUMN attr_grosshandel boolean NOT NULL DEFAULT false,
    ADD COLUMN attr_herst_artnr varchar(60),
    ADD COLUMN attr_katalog_bez varchar(60),
    ADD COLUMN attr_key_anla integer,
    ADD COLUMN attr_key_brei integer,
    ADD COLUMN attr_key_einl integer,
    ADD COLUMN attr_key_hoch integer,
    ADD COLUMN attr_key_naen integer,
    ADD COLUMN attr_key_nama integer,
    ADD COLUMN attr_key_napl integer,
    ADD COLUMN attr_key_napr integer,
    ADD COLUMN attr_key_nave integer,
    ADD COLUMN attr_key_okat integer,
    ADD COLUMN attr_key_omat integer,
    ADD COLUMN attr_key_ofar integer,
    ADD COLUMN attr_key_tief integer,
    ADD COLUMN attr_key_vart integer,
    ADD COLUMN attr_key_wass integer,
    ADD COLUMN attr_lief_artnr varchar(60),
    ADD COLUMN attr_lieferzeit varchar(60),
    ADD COLUMN attr_matr_id integer,
    ADD COLUMN attr_oeas varchar(60),
    ADD COLUMN attr_ofedas varchar(60),
    ADD COLUMN attr_prospekt boolean NOT NULL DEFAULT false,
    ADD COLUMN attr_schopfair24 boolean NOT NULL DEFAULT false,
    ADD COLUMN attr_tls boolean NOT NULL DEFAULT false,
    ADD COLUMN attr_vland varchar(60),
    ADD COLUMN attr_verschluss varchar(60),
    ADD COLUMN attr_vertriebsstatus varchar(60),
    ADD COLUMN attr_wasserdicht boolean NOT NULL DEFAULT false,
    ADD COLUMN attr_wechselfussbett boolean NOT NULL DEFAULT false,
    ADD COLUMN attr_weite_bez varchar(60),
    ADD COLUMN attr_weite_id integer,
    ADD COLUMN attr_werbeartikel boolean NOT NULL DEFAULT false,
    ADD COLUMN attr_zugabe boolean NOT NULL DEFAULT false,
    ADD COLUMN attr_zugabefaehig boolean NOT NULL DEFAULT false,
    ADD COLUMN attr_farb_eas varchar(60),
    ADD COLUMN attr_farb_id integer,
    ADD COLUMN attr_masse varchar(60),
    ADD COLUMN attr_bestand_demo integer,
    ADD COLUMN attr_ohne_bestand boolean NOT NULL DEFAULT false,
    ADD COLUMN attr_kassen_service boolean NOT NULL DEFAULT false;
ALTER TABLE dbo.mapl ADD COLUMN mapl_aktiv boolean NOT NULL DEFAULT false;
ALTER TABLE dbo.bkop ADD COLUMN bkop_auftrag_lief varchar(20);

CREATE TABLE dbo.lfkn (
    lfkn_mandant      smallint NOT NULL,
    lfkn_key_lief     integer  NOT NULL,
    lfkn_key_fili     integer  NOT NULL,
    lfkn_kundennummer varchar(20),
    PRIMARY KEY (lfkn_mandant, lfkn_key_lief, lfkn_key_fili)
);

-- goods-in positions per size (wpag: distribution key, assignment to a condition akez) and the log of
-- distribution changes (vlog) for dispo positions (bpag by bestnr, lfd_nr; bpag_key_vert) and goods-in positions.
CREATE TABLE dbo.wpag (
    wpag_mandant  smallint      NOT NULL,
    wpag_key_wpag integer       NOT NULL,
    wpag_key_wkop integer       NOT NULL,
    wpag_key_wpar smallint      NOT NULL,
    wpag_pos_ref  smallint      NOT NULL DEFAULT 0,
    wpag_menge    numeric(11,2) NOT NULL DEFAULT 0,
    wpag_key_vert integer,
    wpag_key_akez integer,
    wpag_ek_brutto numeric(12,2) NOT NULL DEFAULT 0,
    wpag_ek_netto  numeric(12,2) NOT NULL DEFAULT 0,
    wpag_key_fili integer,
    wpag_vk_akt   numeric(12,2) NOT NULL DEFAULT 0,
    wpag_bestnr   integer,
    wpag_lfd_nr   smallint,
    wpag_verteilt boolean NOT NULL DEFAULT false,
    wpag_geprueft boolean NOT NULL DEFAULT false,
    PRIMARY KEY (wpag_mandant, wpag_key_wpag)
);

-- delivery notices (DESADV) of a supplier: head dadk, positions dadp (status 7: booked)
CREATE TABLE dbo.dadk (
    dadk_mandant        smallint NOT NULL,
    dadk_key_dadk       integer  NOT NULL,
    dadk_key_lief       integer  NOT NULL,
    dadk_lieferscheinnr varchar(30),
    PRIMARY KEY (dadk_mandant, dadk_key_dadk)
);
CREATE TABLE dbo.dadp (
    dadp_mandant  smallint NOT NULL,
    dadp_key_dadk integer  NOT NULL,
    dadp_key_dadp integer  NOT NULL,
    dadp_key_agru integer  NOT NULL,
    dadp_key_aaus smallint NOT NULL,
    dadp_key_fili integer  NOT NULL,
    dadp_pos_ref  smallint NOT NULL,
    dadp_menge    integer  NOT NULL DEFAULT 0,
    dadp_status   smallint NOT NULL DEFAULT 0,
    PRIMARY KEY (dadp_mandant, dadp_key_dadk, dadp_key_dadp)
);

CREATE TABLE dbo.vlog (
    vlog_mandant      smallint  NOT NULL,
    vlog_key_vlog     serial    NOT NULL,
    vlog_bestnr       integer,
    vlog_lfd_nr       integer,
    vlog_key_wpag     integer,
    vlog_key_vert_alt integer,
    vlog_key_vert_neu integer   NOT NULL,
    vlog_editor       smallint,
    vlog_editdat      timestamp NOT NULL,
    PRIMARY KEY (vlog_mandant, vlog_key_vlog)
);

-- discount distribution of an order confirmation (prap; key from schl 'prak', as it goes into bpag_key_prak)
CREATE TABLE dbo.prap (
    prap_mandant  smallint     NOT NULL,
    prap_key_prap integer      NOT NULL,
    prap_posnr    smallint     NOT NULL,
    prap_bez      varchar(40),
    prap_rabatt   numeric(6,2) NOT NULL DEFAULT 0,
    prap_additiv  boolean      NOT NULL DEFAULT false,
    PRIMARY KEY (prap_mandant, prap_key_prap, prap_posnr)
);

-- goods receipts for invoice control: wkop (receipt), wpar (package of an article), wpag (size position),
-- ivok/ivop (invoice head/position), wezi (invoice <-> goods-receipt assignment)
CREATE TABLE dbo.wkop (
    wkop_key_wkop      integer   NOT NULL PRIMARY KEY,
    wkop_eingangsdatum timestamp,
    wkop_key_lief      integer NOT NULL DEFAULT 0,
    wkop_key_fili      integer,
    wkop_beig          varchar(10),
    wkop_lieferscheinnr varchar(30),
    wkop_rechnungsnr   varchar(30),
    wkop_rechnungsdatum timestamp,
    wkop_lieferschein_lief varchar(30)
);
CREATE TABLE dbo.wpar (
    wpar_key_wpar integer NOT NULL,
    wpar_key_wkop integer NOT NULL,
    wpar_key_agru integer NOT NULL,
    wpar_key_aaus smallint
);
CREATE TABLE dbo.ivok (
    ivok_key_ivod       integer  NOT NULL,
    ivok_key_ivok       smallint NOT NULL,
    ivok_rechnungsnr    varchar(30),
    ivok_rechnungsdatum timestamp,
    ivok_status         smallint NOT NULL DEFAULT 0,
    ivok_key_lief       integer,
    ivok_iln_lief       varchar(13),
    ivok_rechnungsnr_lief varchar(30),
    ivok_betrag         numeric(12,2) NOT NULL DEFAULT 0,
    ivok_rabatt         numeric(9,2)  NOT NULL DEFAULT 0,
    ivok_erledigt       boolean  NOT NULL DEFAULT false,
    PRIMARY KEY (ivok_key_ivod, ivok_key_ivok)
);
CREATE TABLE dbo.ivop (
    ivop_key_ivod integer  NOT NULL,
    ivop_key_ivok smallint NOT NULL,
    ivop_key_ivop integer  NOT NULL,
    ivop_key_agru integer,
    ivop_pos_ref  smallint NOT NULL DEFAULT 0,
    ivop_menge    integer  NOT NULL DEFAULT 0,
    ivop_status   smallint NOT NULL DEFAULT 0,
    ivop_key_aaus smallint,
    ivop_ean      varchar(20),
    ivop_bestellnummer   varchar(30),
    ivop_lieferschein_nr varchar(30),
    ivop_auftragsnummer  varchar(30),
    ivop_ek_brutto numeric(12,2) NOT NULL DEFAULT 0,
    ivop_ek_netto  numeric(12,2) NOT NULL DEFAULT 0,
    PRIMARY KEY (ivop_key_ivod, ivop_key_ivok, ivop_key_ivop)
);
CREATE TABLE dbo.wezi (
    wezi_mandant              smallint NOT NULL DEFAULT 0,
    wezi_key_wezi             integer  NOT NULL PRIMARY KEY,
    wezi_key_ivod             integer  NOT NULL DEFAULT 0,
    wezi_key_ivok             smallint NOT NULL DEFAULT 0,
    wezi_key_ivop             integer  NOT NULL DEFAULT 0,
    wezi_key_wkop             integer  NOT NULL DEFAULT 0,
    wezi_key_wpar             integer  NOT NULL DEFAULT 0,
    wezi_key_wpag             integer  NOT NULL,
    wezi_menge                integer  NOT NULL DEFAULT 0,
    wezi_ek_brutto            numeric(12,2) NOT NULL DEFAULT 0,
    wezi_ek_netto             numeric(12,2) NOT NULL DEFAULT 0,
    wezi_anreizpraemie_betrag numeric(12,2) NOT NULL DEFAULT 0,
    wezi_rechnungsdatum       timestamp,
    wezi_rechnungsnr_lief     varchar(30),
    wezi_editor               smallint NOT NULL DEFAULT 0
);

-- the status of invoice positions from their assignments (0 none, 1 part, 2 all of ivop_menge) and of invoice heads
-- from their positions (2 all done, 1 some, 0 none; a head from 9 on stays); keyivod NULL: all invoices
CREATE OR REPLACE FUNCTION dbo.INV_AktualisierePositionsstatus(mandant integer, keyivod integer, keyivok integer)
    RETURNS void LANGUAGE sql AS $$
    UPDATE dbo.ivop ivop
       SET ivop_status = (SELECT CASE WHEN COALESCE(SUM(wezi.wezi_menge), 0) = 0 THEN 0 WHEN SUM(wezi.wezi_menge) < ivop.ivop_menge THEN 1 ELSE 2 END
                            FROM dbo.wezi wezi
                           WHERE wezi.wezi_mandant = mandant AND wezi.wezi_key_ivod = ivop.ivop_key_ivod
                             AND wezi.wezi_key_ivok = ivop.ivop_key_ivok AND wezi.wezi_key_ivop = ivop.ivop_key_ivop)
     WHERE keyivod IS NULL OR (ivop.ivop_key_ivod = keyivod AND ivop.ivop_key_ivok = keyivok);
$$;
CREATE OR REPLACE FUNCTION dbo.INV_AktualisiereKopfstatus(keyivod integer, keyivok integer)
    RETURNS void LANGUAGE sql AS $$
    UPDATE dbo.ivok ivok
       SET ivok_status = (SELECT CASE WHEN COUNT(*) > 0 AND MIN(ivop.ivop_status) = 2 THEN 2 WHEN MAX(ivop.ivop_status) > 0 THEN 1 ELSE 0 END
                            FROM dbo.ivop ivop
                           WHERE ivop.ivop_key_ivod = ivok.ivok_key_ivod AND ivop.ivop_key_ivok = ivok.ivok_key_ivok)
     WHERE ivok.ivok_status < 9 AND (keyivod IS NULL OR (ivok.ivok_key_ivod = keyivod AND ivok.ivok_key_ivok = keyivok));
$$;

-- INV_LoeseRechnungszuordnungenAuf: deletes the assignments (wezi) of invoice keyivod/keyivok, only those in the
-- comma list keywezi when it is not empty (their goods-receipt quantity is free again), and sets the status of the
-- invoice's positions and head from what stays assigned (INV_AktualisierePositionsstatus, INV_AktualisiereKopfstatus); returns 0 (done)
CREATE OR REPLACE FUNCTION dbo.INV_LoeseRechnungszuordnungenAuf(mandant integer, userid integer, keyivod integer, keyivok integer, keywezi text)
    RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
    DELETE FROM dbo.wezi
     WHERE wezi_mandant = mandant AND wezi_key_ivod = keyivod AND wezi_key_ivok = keyivok
       AND (COALESCE(trim(keywezi), '') = '' OR wezi_key_wezi = ANY(string_to_array(replace(keywezi, ' ', ''), ',')::integer[]));
    PERFORM dbo.INV_AktualisierePositionsstatus(mandant, keyivod, keyivok);
    PERFORM dbo.INV_AktualisiereKopfstatus(keyivod, keyivok);
    RETURN 0;
END $$;

-- kabt (cash receipts), kabp (receipt lines, KabpSchreiber / imported POS lines), kare (line reductions, KareSchreiber)
CREATE TABLE dbo.kabt (
    kabt_mandant  smallint NOT NULL,
    kabt_key_fili integer  NOT NULL,
    kabt_kasse    smallint NOT NULL,
    kabt_key_kast integer  NOT NULL,
    kabt_bonnr    integer  NOT NULL,
    kabt_bonart   smallint NOT NULL DEFAULT 1,
    kabt_key_kund integer,
    kabt_status   smallint NOT NULL DEFAULT 0,
    PRIMARY KEY (kabt_mandant, kabt_key_fili, kabt_kasse, kabt_key_kast, kabt_bonnr)
);
CREATE TABLE dbo.kabp (
    kabp_mandant         smallint      NOT NULL DEFAULT 0,
    kabp_key_fili        integer       NOT NULL,
    kabp_kasse           smallint      NOT NULL,
    kabp_key_kast        integer       NOT NULL,
    kabp_bonnr           integer       NOT NULL,
    kabp_bonpos          integer       NOT NULL,
    kabp_posart          smallint,
    kabp_status          smallint      NOT NULL DEFAULT 0,
    kabp_editdat         timestamp,
    kabp_editor          smallint      NOT NULL DEFAULT 0,
    kabp_key_pers        integer       NOT NULL DEFAULT 0,
    kabp_key_agru        integer,
    kabp_key_aaus        smallint,
    kabp_pos_ref         smallint,
    kabp_agru_prae       varchar(10),
    kabp_agru_prwert     numeric(12,2),
    kabp_anr             varchar(40),
    kabp_eingabe         varchar(80),
    kabp_bezeichnung     varchar(80),
    kabp_groesse         varchar(10),
    kabp_warengrp        varchar(20),
    kabp_memo1           varchar(80),
    kabp_memo2           varchar(80),
    kabp_menge           integer,
    kabp_vk_akt          numeric(12,2) NOT NULL DEFAULT 0,
    kabp_vk_soll         numeric(12,2),
    kabp_vk_ist          numeric(12,2) NOT NULL DEFAULT 0,
    kabp_vk_vksoll       numeric(12,2) NOT NULL DEFAULT 0,
    kabp_vkakt_hauswaer  numeric(12,2) NOT NULL DEFAULT 0,
    kabp_vksoll_hauswaer numeric(12,2) NOT NULL DEFAULT 0,
    kabp_vkist_hauswaer  numeric(12,2) NOT NULL DEFAULT 0,
    kabp_vkist_gesamt    numeric(12,2) NOT NULL DEFAULT 0,
    kabp_basispreis      numeric(12,2) NOT NULL DEFAULT 0,
    kabp_gesamt          numeric(12,2),
    kabp_mwst            numeric(5,2),
    kabp_mwst_betrag     numeric(12,2) NOT NULL DEFAULT 0,
    kabp_mwst_gesamt     numeric(12,2) NOT NULL DEFAULT 0,
    kabp_mwst_typ        smallint      NOT NULL DEFAULT 0,
    kabp_rabatt          varchar(10),
    kabp_rabatt_betrag   numeric(12,2) NOT NULL DEFAULT 0,
    kabp_rundung         numeric(12,2) NOT NULL DEFAULT 0,
    kabp_rundung_mwst    numeric(12,2) NOT NULL DEFAULT 0,
    kabp_redgru          char(1),
    kabp_reklgru         char(1),
    kabp_fehler          smallint,
    kabp_set             boolean,
    kabp_gwv             boolean       NOT NULL DEFAULT false,
    kabp_hat_ersatz      boolean       NOT NULL DEFAULT false,
    kabp_direktbuchung   boolean       NOT NULL DEFAULT false,
    kabp_lagerretoure    boolean       NOT NULL DEFAULT false,
    kabp_zugabe          smallint      NOT NULL DEFAULT 0,
    kabp_datumbis        timestamp,
    kabp_retourennummer  varchar(40),
    kabp_tbst_was        integer       NOT NULL DEFAULT 0,
    kabp_tbst_wo         integer       NOT NULL DEFAULT 0,
    kabp_awal_key_fili   integer,
    kabp_awal_kasse      smallint,
    kabp_awal_key_kast   integer,
    kabp_awal_bonnr      integer,
    kabp_awal_bonpos     integer,
    PRIMARY KEY (kabp_key_fili, kabp_kasse, kabp_key_kast, kabp_bonnr, kabp_bonpos)
);
CREATE TABLE dbo.kare (
    kare_key_fili      integer       NOT NULL,
    kare_kasse         smallint      NOT NULL,
    kare_key_kast      integer       NOT NULL,
    kare_bonnr         integer       NOT NULL,
    kare_bonpos        integer       NOT NULL,
    kare_redgru        char(1),
    kare_redgru_betrag numeric(12,2) NOT NULL DEFAULT 0,
    kare_aktion        varchar(20),
    kare_aktion_betrag numeric(12,2) NOT NULL DEFAULT 0,
    PRIMARY KEY (kare_key_fili, kare_kasse, kare_key_kast, kare_bonnr, kare_bonpos)
);
-- imda (imported POS records as text, ImdaImplementation)
CREATE TABLE dbo.imda (
    imda_mandant   smallint NOT NULL,
    imda_importtyp smallint NOT NULL,
    imda_importnr  integer  NOT NULL,
    imda_satznr    integer  NOT NULL,
    imda_status    smallint NOT NULL DEFAULT 0,
    imda_daten     text,
    PRIMARY KEY (imda_mandant, imda_importtyp, imda_importnr, imda_satznr)
);

-- vouchers (guts); a customer return's credit becomes one (RetourenGutscheinVerwalter)
CREATE TABLE dbo.guts (
    guts_mandant           smallint NOT NULL,
    guts_key_guts          integer  NOT NULL,
    guts_key_guta          integer  NOT NULL DEFAULT 0,
    guts_nummer            varchar(30),
    guts_key_fili          integer  NOT NULL DEFAULT 0,
    guts_kasse             smallint NOT NULL DEFAULT 0,
    guts_status            smallint NOT NULL DEFAULT 0,
    guts_erzeugt           timestamp,
    guts_gueltig_von       timestamp,
    guts_betrag_erstellt   numeric(12, 2) NOT NULL DEFAULT 0,
    guts_betrag_eingeloest numeric(12, 2) NOT NULL DEFAULT 0,
    guts_fuer_verkauf      boolean  NOT NULL DEFAULT false,
    guts_erzeugt_von       smallint NOT NULL DEFAULT 0,
    guts_editor            smallint NOT NULL DEFAULT 0,
    guts_editdat           timestamp,
    guts_mwst              boolean  NOT NULL DEFAULT false,
    guts_verkauft          timestamp,
    guts_gutscheintyp      smallint NOT NULL DEFAULT 0,
    guts_gesperrt          timestamp,
    guts_gesperrt_von      smallint,
    guts_aktion            smallint,
    PRIMARY KEY (guts_mandant, guts_key_guts)
);

-- the product's procedure LagerRetourenFilialverschiebung books a stock return: one rvwp row per size with a
-- quantity (keys from the key counter schl, table rvwp); with bestandreduzieren the stock (abes) of the branch that holds
-- the goods (vonkeyfili, else ankeyfili) goes down by it. Returns the new keys.
CREATE OR REPLACE FUNCTION dbo.LagerRetourenFilialverschiebung(
    mandant integer, editor integer, vonkeyfili integer, ankeyfili integer, keylief integer, keyagru integer, keyaaus integer,
    buchungsdatum timestamp, keypers integer, kundehatersatz boolean, bemerkung text, kuerzelwo integer, kuerzelgrund integer,
    kuerzelwunsch integer, eknetto numeric, ekbrutto numeric, ekkosten numeric, vkistbrutto numeric, vertrauenslimit boolean,
    bestandreduzieren boolean, keyfilibestand integer, versandart text, versandkosten numeric, lieferscheinnr text,
    rechnungsnr text, ersatztext text, sonstiges1 numeric, sonstiges2 numeric, wedatum timestamp, anlagedatum timestamp,
    erledigungsdatum timestamp, posrefs integer[], mengen numeric[], istretoure boolean, istreklamation boolean)
    RETURNS SETOF integer LANGUAGE plpgsql AS $$
DECLARE
    i integer;
    neu integer;
    bestandfili integer := CASE WHEN COALESCE(vonkeyfili, 0) = 0 THEN ankeyfili ELSE vonkeyfili END;
BEGIN
    FOR i IN 1 .. COALESCE(array_length(posrefs, 1), 0) LOOP
        INSERT INTO dbo.schl (schl_mandant, schl_tabelle, schl_letzter) VALUES (mandant, 'rvwp', 1)
            ON CONFLICT (schl_mandant, schl_tabelle) DO UPDATE SET schl_letzter = schl.schl_letzter + 1
            RETURNING schl_letzter INTO neu;
        INSERT INTO dbo.rvwp (rvwp_mandant, rvwp_key_rvwp, rvwp_key_agru, rvwp_key_aaus, rvwp_pos_ref, rvwp_menge, rvwp_key_fili,
                              rvwp_key_fili_bestand, rvwp_key_lief, rvwp_key_pers, rvwp_kunde_hat_ersatz, rvwp_bemerkung, rvwp_key_wo,
                              rvwp_key_grund, rvwp_key_wunsch, rvwp_ek_netto, rvwp_ek_brutto, rvwp_vk_ist_brutto, rvwp_vertrauenslimit,
                              rvwp_status_lieferant, rvwp_bestand_reduzieren, rvwp_bestand_gebucht, rvwp_reva, rvwp_versandkosten,
                              rvwp_lieferscheinnummer, rvwp_rechnungsnummer, rvwp_ersatztext, rvwp_sonstiges1, rvwp_sonstiges2,
                              rvwp_we_datum, rvwp_anlagedatum, rvwp_erledigungsdatum, rvwp_retoure, rvwp_reklamation, rvwp_editdat)
        VALUES (mandant, neu, keyagru, keyaaus, posrefs[i], mengen[i], ankeyfili, keyfilibestand, keylief, keypers, kundehatersatz,
                bemerkung, NULLIF(kuerzelwo, 0), NULLIF(kuerzelgrund, 0), NULLIF(kuerzelwunsch, 0), eknetto, ekbrutto, vkistbrutto,
                vertrauenslimit, CASE WHEN vertrauenslimit THEN 9 ELSE 0 END, bestandreduzieren, bestandreduzieren, versandart,
                NULLIF(versandkosten, 0), lieferscheinnr, rechnungsnr, ersatztext, sonstiges1, sonstiges2, wedatum,
                COALESCE(anlagedatum, buchungsdatum, now()), erledigungsdatum, istretoure, istreklamation, now());
        IF bestandreduzieren THEN
            UPDATE dbo.abes SET abes_m_bestand = abes_m_bestand - mengen[i], abes_editdat = now()
             WHERE abes_mandant = mandant AND abes_key_fili = bestandfili AND abes_key_agru = keyagru
               AND abes_key_aaus = keyaaus AND abes_pos_ref = posrefs[i];
        END IF;
        RETURN NEXT neu;
    END LOOP;
END $$;

-- marketing objects: the mailbox (sender) order letters and return slips are mailed from
CREATE TABLE dbo.mkto (
    mkto_mandant  smallint NOT NULL,
    mkto_key_mkto integer  NOT NULL,
    mkto_name     varchar(60),
    mkto_email    varchar(100),
    PRIMARY KEY (mkto_mandant, mkto_key_mkto)
);

-- web-shop window articles imported back (SchaufensterArtikelAktualisierer; key from schl 'sarz')
CREATE TABLE dbo.sarz (
    sarz_mandant  smallint    NOT NULL,
    sarz_key_sarz integer     NOT NULL,
    sarz_key_wart integer     NOT NULL,
    sarz_ean      varchar(20) NOT NULL,
    PRIMARY KEY (sarz_mandant, sarz_key_sarz)
);

-- BES_EinheitlicherLiefertermin (EinheitlicherLieferterminAktualisierer): gives every position (bpar) of order bestnr the
-- latest delivery date of its positions; returns 1 (not done) when no position has a delivery date, else 0
CREATE OR REPLACE FUNCTION dbo.BES_EinheitlicherLiefertermin(mandant integer, userid integer, bestnr integer)
    RETURNS integer LANGUAGE plpgsql AS $$
DECLARE
    termin timestamp;
BEGIN
    SELECT MAX(bpar_liefzeit) INTO termin FROM dbo.bpar WHERE bpar_mandant = mandant AND bpar_bestnr = bestnr;
    IF termin IS NULL THEN
        RETURN 1;
    END IF;
    UPDATE dbo.bpar SET bpar_liefzeit = termin WHERE bpar_mandant = mandant AND bpar_bestnr = bestnr;
    RETURN 0;
END $$;

-- customer assignments of open dispos (diku); customer orders are bons of kind 51 (BonArten.Kundenbestellung)
-- without a till (kabt_kasse 0, kabt_key_kast 0) for a customer, open while kabt_status is 0
CREATE TABLE dbo.diku (
    diku_mandant     smallint NOT NULL,
    diku_key_diku    integer  NOT NULL,
    diku_bestnr      integer  NOT NULL,
    diku_lfdnr       smallint NOT NULL,
    diku_key_fili    integer  NOT NULL,
    diku_pos_ref     smallint NOT NULL,
    diku_key_agru    integer  NOT NULL,
    diku_key_aaus    smallint NOT NULL,
    diku_key_kund    integer  NOT NULL,
    diku_ansart      smallint,
    diku_key_kdap    integer,
    diku_menge       integer  NOT NULL,
    diku_bemerkung   text,
    diku_anlagedatum timestamp,
    diku_editor      smallint,
    PRIMARY KEY (diku_mandant, diku_key_diku)
);

-- order and orderdetail (only mandant and key are named by code)
CREATE TABLE dbo."order" (
    order_mandant   smallint NOT NULL,
    order_key_order integer  NOT NULL,
    PRIMARY KEY (order_mandant, order_key_order)
);

CREATE TABLE dbo.orderdetail (
    orderdetail_mandant         smallint NOT NULL,
    orderdetail_key_orderdetail integer  NOT NULL,
    PRIMARY KEY (orderdetail_mandant, orderdetail_key_orderdetail)
);

CREATE TABLE dbo.kass (
    kass_mandant  smallint NOT NULL,
    kass_key_fili integer  NOT NULL,
    kass_kasse    smallint NOT NULL,
    kass_bez      varchar(30),
    PRIMARY KEY (kass_mandant, kass_key_fili, kass_kasse)
);

CREATE TABLE dbo.kabk (
    kabk_key_fili integer  NOT NULL,
    kabk_kasse    smallint NOT NULL,
    kabk_key_kast integer  NOT NULL,
    kabk_bonnr    integer  NOT NULL,
    kabk_key_kund integer  NOT NULL DEFAULT 0,
    PRIMARY KEY (kabk_key_fili, kabk_kasse, kabk_key_kast, kabk_bonnr)
);

CREATE TABLE dbo.kund (
    kund_mandant  smallint NOT NULL,
    kund_key_kund integer  NOT NULL,
    kund_kund     numeric(10, 0),
    kund_kurz     varchar(30),
    kund_key_adre integer,
    PRIMARY KEY (kund_mandant, kund_key_kund)
);

-- INV_VerteileRechnungsrabatte: the invoice discount ivok_rabatt gives the net price of each of its positions
CREATE OR REPLACE FUNCTION dbo.INV_VerteileRechnungsrabatte(mandant integer, userid integer, keyivod integer, keyivok integer)
    RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
    UPDATE dbo.ivop ivop
       SET ivop_ek_netto = round(ivop.ivop_ek_brutto * (100 - ivok.ivok_rabatt) / 100, 2)
      FROM dbo.ivok ivok
     WHERE ivok.ivok_key_ivod = keyivod AND ivok.ivok_key_ivok = keyivok
       AND ivop.ivop_key_ivod = ivok.ivok_key_ivod AND ivop.ivop_key_ivok = ivok.ivok_key_ivok;
    RETURN 0;
END $$;

-- INV_UebernehmeRechnungspreise: the invoice prices of the positions go into their assigned goods receipts
-- (wezi, wpag); net price with the invoice discount only when rabatteinartikel, else the gross price
CREATE OR REPLACE FUNCTION dbo.INV_UebernehmeRechnungspreise(mandant integer, userid integer, keyivod integer, keyivok integer, rabatteinartikel boolean)
    RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
    UPDATE dbo.wezi wezi
       SET wezi_ek_brutto = ivop.ivop_ek_brutto,
           wezi_ek_netto = CASE WHEN rabatteinartikel THEN ivop.ivop_ek_netto ELSE ivop.ivop_ek_brutto END
      FROM dbo.ivop ivop
     WHERE wezi.wezi_mandant = mandant AND wezi.wezi_key_ivod = keyivod AND wezi.wezi_key_ivok = keyivok
       AND ivop.ivop_key_ivod = wezi.wezi_key_ivod AND ivop.ivop_key_ivok = wezi.wezi_key_ivok AND ivop.ivop_key_ivop = wezi.wezi_key_ivop;
    UPDATE dbo.wpag wpag
       SET wpag_ek_brutto = wezi.wezi_ek_brutto, wpag_ek_netto = wezi.wezi_ek_netto
      FROM dbo.wezi wezi
     WHERE wezi.wezi_mandant = mandant AND wezi.wezi_key_ivod = keyivod AND wezi.wezi_key_ivok = keyivok
       AND wpag.wpag_mandant = mandant AND wpag.wpag_key_wpag = wezi.wezi_key_wpag;
    RETURN 0;
END $$;

-- INV_WeiseWareneingaengeZu: assigns to each open invoice position (ivop_menge less its wezi) the free quantity
-- (wpag_menge less its wezi) of goods receipts of the same article and size from the invoice's supplier, oldest
-- receipt first; new wezi keys from dbo.schl; then the statuses of positions and head as INV_LoeseRechnungszuordnungenAuf
CREATE OR REPLACE FUNCTION dbo.INV_WeiseWareneingaengeZu(mandant integer, userid integer, keyivod integer, keyivok integer)
    RETURNS integer LANGUAGE plpgsql AS $$
DECLARE
    pos record;
    we record;
    offen integer;
    menge integer;
    neuerschluessel integer;
BEGIN
    FOR pos IN
        SELECT ivop.*, ivok.ivok_key_lief, ivok.ivok_rechnungsdatum, ivok.ivok_rechnungsnr,
               ivop.ivop_menge - COALESCE((SELECT SUM(wezi.wezi_menge) FROM dbo.wezi wezi
                                            WHERE wezi.wezi_key_ivod = ivop.ivop_key_ivod AND wezi.wezi_key_ivok = ivop.ivop_key_ivok
                                              AND wezi.wezi_key_ivop = ivop.ivop_key_ivop), 0) AS offen
          FROM dbo.ivop ivop
          JOIN dbo.ivok ivok ON ivok.ivok_key_ivod = ivop.ivop_key_ivod AND ivok.ivok_key_ivok = ivop.ivop_key_ivok
         WHERE ivop.ivop_key_ivod = keyivod AND ivop.ivop_key_ivok = keyivok AND COALESCE(ivop.ivop_key_agru, 0) <> 0
         ORDER BY ivop.ivop_key_ivop
    LOOP
        offen := pos.offen;
        FOR we IN
            SELECT wpag.wpag_key_wpag, wpag.wpag_key_wkop, wpag.wpag_key_wpar,
                   wpag.wpag_menge - COALESCE((SELECT SUM(wezi.wezi_menge) FROM dbo.wezi wezi
                                                WHERE wezi.wezi_mandant = mandant AND wezi.wezi_key_wpag = wpag.wpag_key_wpag), 0) AS frei
              FROM dbo.wpag wpag
              JOIN dbo.wpar wpar ON wpar.wpar_key_wpar = wpag.wpag_key_wpar AND wpar.wpar_key_wkop = wpag.wpag_key_wkop
              JOIN dbo.wkop wkop ON wkop.wkop_key_wkop = wpag.wpag_key_wkop
             WHERE wpag.wpag_mandant = mandant AND wpar.wpar_key_agru = pos.ivop_key_agru AND wpag.wpag_pos_ref = pos.ivop_pos_ref
               AND wkop.wkop_key_lief = pos.ivok_key_lief
             ORDER BY wkop.wkop_eingangsdatum, wpag.wpag_key_wpag
        LOOP
            EXIT WHEN offen <= 0;
            CONTINUE WHEN we.frei <= 0;
            menge := LEAST(offen, we.frei::integer);
            INSERT INTO dbo.schl (schl_mandant, schl_tabelle, schl_letzter) VALUES (mandant, 'wezi', 1)
                ON CONFLICT (schl_mandant, schl_tabelle) DO UPDATE SET schl_letzter = schl.schl_letzter + 1
                RETURNING schl_letzter INTO neuerschluessel;
            INSERT INTO dbo.wezi (wezi_mandant, wezi_key_wezi, wezi_key_ivod, wezi_key_ivok, wezi_key_ivop, wezi_key_wkop, wezi_key_wpar,
                                  wezi_key_wpag, wezi_menge, wezi_rechnungsdatum, wezi_rechnungsnr_lief, wezi_editor)
                 VALUES (mandant, neuerschluessel, keyivod, keyivok, pos.ivop_key_ivop, we.wpag_key_wkop, we.wpag_key_wpar,
                         we.wpag_key_wpag, menge, pos.ivok_rechnungsdatum, pos.ivok_rechnungsnr, userid);
            offen := offen - menge;
        END LOOP;
    END LOOP;
    PERFORM dbo.INV_AktualisierePositionsstatus(mandant, keyivod, keyivok);
    PERFORM dbo.INV_AktualisiereKopfstatus(keyivod, keyivok);
    RETURN 0;
END $$;

-- system rights of a user: a row grants bere_recht (e.g. EkPreiseAnzeigen) to benu_userid bere_userid
CREATE TABLE dbo.bere (
    bere_userid smallint    NOT NULL,
    bere_recht  varchar(60) NOT NULL,
    PRIMARY KEY (bere_userid, bere_recht)
);

-- bit = 1 as SQL Server compares it (the code filters boolean columns with 0/1, e.g. awal_Offen = 1)
CREATE OR REPLACE FUNCTION dbo.bit_gleich(a boolean, b integer) RETURNS boolean
    LANGUAGE sql IMMUTABLE AS 'SELECT a = (b <> 0)';
CREATE OPERATOR dbo.= (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = dbo.bit_gleich);

-- Rechnungen aus Auswahlen: Belegkopf (Positionen: blgp)
CREATE TABLE dbo.blgk (
    blgk_mandant     smallint      NOT NULL,
    blgk_key_blgk    integer       NOT NULL,
    blgk_belegnummer varchar(40)   NOT NULL,
    blgk_key_fili    integer       NOT NULL,
    blgk_key_kund    integer       NOT NULL DEFAULT 0,
    blgk_datum       timestamp     NOT NULL,
    blgk_betrag      numeric(12,2) NOT NULL DEFAULT 0,
    PRIMARY KEY (blgk_mandant, blgk_key_blgk)
);

-- Textbausteine (lbest: RE-08 Kundenanschreiben, Kategorie "retoure")
CREATE TABLE dbo.tbst (
    tbst_mandant     smallint NOT NULL,
    tbst_key_tbst    integer  NOT NULL,
    tbst_kategorie   varchar(30),
    tbst_platzhalter varchar(30),
    tbst_text        text,
    PRIMARY KEY (tbst_mandant, tbst_key_tbst)
);

-- rvwueb: document texts (batb) per document type (batb_key_blga; 160/170 = returns head texts)
CREATE TABLE dbo.batb (
    batb_mandant  smallint    NOT NULL,
    batb_key_batb integer     NOT NULL,
    batb_key_blga varchar(10),
    batb_text     text,
    PRIMARY KEY (batb_mandant, batb_key_batb)
);
