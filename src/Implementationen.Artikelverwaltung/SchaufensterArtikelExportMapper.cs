/*
 * Exports shop article variants with their branch stock, prices, attributes and total stocks,
 * either as a list of SchaufensterArtikelExport objects or streamed row by row into a CSV file.
 * One SQL batch builds temp tables and fills #tmpExport with a row per article, variant, size
 * index and stock branch, plus extra rows when several EAN records match. It then sets the three
 * total-stock columns by UPDATE and returns the rows. The overridden reader and mapping hooks turn
 * each row into an object. The fields _KeyShop, _EkNettoExportieren and _SchreibeExportdateiDirekt
 * carry one call's settings into those hooks, so they must be set before the query runs.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using ElvoNex.Datenzugriff;
using ElvoNex.Tools;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
    /// <summary>
    /// Mapper used only for reading. The inherited query machinery executes _SqlSelectAlle and
    /// calls the overridden hooks below, and this class adds the shop key parameter, the CSV
    /// streaming mode and the per-row marketplace lookup.
    /// </summary>
    public class SchaufensterArtikelExportMapper : DatenMapper<SchaufensterArtikelExport>, ISchaufensterArtikelExportMapper
    {
        /// <summary>
        /// Reads option values; used only to fetch the string for option 527 during initialisation.
        /// </summary>
        private readonly IOptiService _OptiService;
        /// <summary>
        /// Called once for every mapped article, after all columns are read, so it can work on the
        /// finished object.
        /// </summary>
        private readonly ISchaufensterArtikelMarktplatzErmittler _SchaufensterArtikelMarktplatzErmittler;
        /// <summary>
        /// Owns the CSV file: prepared before the query, fed one line per row in direct mode, then
        /// packed and moved at the end.
        /// </summary>
        private readonly ISchaufensterArtikelExportSchreiber _SchaufensterArtikelExportSchreiber;
        /// <summary>
        /// Set by _PruefeParameter for each export call. HoleMitFilterUndKeyShop does not touch it,
        /// so a list fetch keeps whatever the last export set (false on a fresh instance).
        /// </summary>
        private bool _EkNettoExportieren;
        /// <summary>
        /// True only while _ErmittelUndSchreibeDaten runs its query. While true, rows go to the CSV
        /// file instead of the result list. ErzeugeDatenObjektAus resets it to false after a
        /// mapping error.
        /// </summary>
        private bool _SchreibeExportdateiDirekt;
        /// <summary>
        /// Computed in _Initialisiere from option 527. When true, Innenmaterial is exported as an
        /// empty string instead of the Futter column.
        /// </summary>
        private bool _EigenschaftFutterIstGeaendert;
        private int _KeyShop;

        /// <summary>
        /// Wires the default implementations: a new OptiImplementation, writer and marketplace
        /// finder. It relies on the base class's parameterless constructor for database access.
        /// </summary>
        public SchaufensterArtikelExportMapper() : this(new OptiImplementation(), new SchaufensterArtikelExportSchreiber(), new SchaufensterArtikelMarktplatzErmittler()) { }

        /// <summary>
        /// Injects all three collaborators; database access comes from the base class's
        /// parameterless constructor.
        /// </summary>
        public SchaufensterArtikelExportMapper(IOptiService optiService, ISchaufensterArtikelExportSchreiber schaufensterArtikelExportSchreiber, ISchaufensterArtikelMarktplatzErmittler schaufensterArtikelMarktplatzErmittler)
        {
            _OptiService = optiService;
            _SchaufensterArtikelExportSchreiber = schaufensterArtikelExportSchreiber;
            _SchaufensterArtikelMarktplatzErmittler = schaufensterArtikelMarktplatzErmittler;
        }

        /// <summary>
        /// Passes the given database access to the base class but always creates its own
        /// OptiImplementation, so option lookups are not injectable through this overload.
        /// </summary>
        public SchaufensterArtikelExportMapper(IDbZugriff dbZugriff, ISchaufensterArtikelExportSchreiber schaufensterArtikelExportSchreiber,  ISchaufensterArtikelMarktplatzErmittler schaufensterArtikelMarktplatzErmittler) : base(dbZugriff)
        {
            _OptiService = new OptiImplementation();
            _SchaufensterArtikelExportSchreiber = schaufensterArtikelExportSchreiber;
            _SchaufensterArtikelMarktplatzErmittler = schaufensterArtikelMarktplatzErmittler;
        }

        /// <summary>
        /// The batch must run on one connection because it relies on local temp tables. The first
        /// three SELECT INTO statements must come before the main query, since the UPDATE reads
        /// from them, and the DROP statements at the end remove all four tables.
        /// </summary>
        protected override void _DefiniereGenerierteSqlStatements()
        {
            // Bestand is branch stock minus shop_bestand_minus, and only rows above zero are kept
            // (5 - 2 = 3 stays, 2 - 2 = 0 drops). Identnummer zero-pads the article key to six and
            // the variant key to two digits: 1234 and 5 give "00123405". Barcodeinhalt is '0' +
            // unpadded client number + the same padded keys + a two-digit size index: client 1,
            // 1234, 5, 7 gives "010012340507". EAN falls back to that barcode only when a picture
            // id exists; otherwise it is the stored EAN or ''.
            _SqlSelectAlle = @"
SELECT shfv_key_fili INTO dbo.#tmpFiliGesamtbestand 
  FROM dbo.shfv WITH (NOLOCK)
 WHERE shfv_mandant = @Mandant AND shfv_key_shop = @KeyShop AND shfv_Art = 3 --GesamtBestandOnline

SELECT shfv_key_fili INTO dbo.#tmpFiliGesamtbestandMarktplaetze 
  FROM dbo.shfv WITH (NOLOCK)
 WHERE shfv_mandant = @Mandant AND shfv_key_shop = @KeyShop AND shfv_Art = 4 --GesamtBestandMarktplaetze

SELECT abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand INTO dbo.#tmpAbesBestand 
  FROM dbo.abes WITH (NOLOCK)
  LEFT JOIN dbo.agru WITH (NOLOCK) 
    ON agru_mandant = abes_mandant
   AND agru_key_agru = abes_key_agru 
 WHERE abes_mandant = @Mandant 
   AND abes_key_fili IN (SELECT shfv_key_fili FROM dbo.shfv WITH (NOLOCK) WHERE shfv_mandant = @Mandant AND shfv_key_shop = @KeyShop AND shfv_Art IN (3, 4))
   AND agru_deldat IS NULL

SELECT RIGHT('000000' + CONVERT(VARCHAR(10), agru_key_agru), 6) + RIGHT('00' + CONVERT(VARCHAR(3), aaus_key_aaus), 2) AS 'Identnummer',
       agru_anr AS 'Artikelnummer',
       agru_matchcode AS 'IdentNr',
       agru_key_agru AS 'KeyAgru',
       aaus_key_aaus AS 'KeyAaus',
       ISNULL(shag_bild_count, 0) AS AnzahlBilder,
       aaus_lianr AS 'Herstellerartikelnummer',
       agru_bez AS 'Artikelname',
       (abes_m_bestand - ISNULL(shop_bestand_minus, 0)) AS 'Bestand',
       farb_bez AS 'Farbe',
       aaus_eigenschaft1 AS 'HerstellerFarbbezeichnung',
       agru_gg AS 'Groessengang',
       grps_groesse AS 'Groesse',
       ISNULL(trmk_bez, lief_kurz) AS 'Marke',
       sais_bez AS 'Saison',
       CASE WHEN ISNULL(attr_bild_id, 0) = 0
            THEN ISNULL(aean_ean13, '')
            ELSE ISNULL(aean_ean13, '0' + CONVERT(VARCHAR(2), abes_mandant) + RIGHT('000000' + CONVERT(VARCHAR(6), abes_key_agru), 6) + RIGHT('00' + CONVERT(VARCHAR(6), abes_key_aaus), 2) + RIGHT('00' + CONVERT(VARCHAR(6), abes_pos_ref),  2))
       END AS 'EAN',
       mans_hauswaer AS 'Waehrung',
       arvk_vk_soll AS 'Preis',
       arvk_vk_redu AS 'ReduzierterPreis',
       arvk_mond AS 'GrundPreis',
       arek_netto AS 'EkNetto',
       arek_brutto AS 'EkBrutto',
       agru_warengrp AS 'Kategorien',
       mwst_proz AS 'Steuersatz',
       abes_pos_ref AS 'Groessenindex',
       CASE WHEN fili_ilnummer IS NULL THEN mans_ilnummer WHEN fili_ilnummer = '' THEN mans_ilnummer ELSE fili_ilnummer END AS 'FilialGln', 
       lief_ilnummer AS 'HerstellerGln',
       grps_druck AS 'DruckGroesse',
       weit_bez AS 'Weite',
       absa_bez AS 'Absatz',
       form_bez AS 'Form',
       matr_bez AS 'Material',
       sohl_bez AS 'Sohle',
       futt_bez AS 'Futter',
       lage_bez AS 'Lagerplatz',
       CASE WHEN CONVERT(VARCHAR(255), ISNULL(shag_Memo, '')) <> '' THEN shag_Memo ELSE wgru_web_memo END AS 'Onlineshopbeschreibung',
       attr_bild_id AS 'BildId',
       '0' + CONVERT(VARCHAR(2), abes_mandant) + RIGHT('000000' + CONVERT(VARCHAR(6), abes_key_agru), 6) + RIGHT('00' + CONVERT(VARCHAR(6), abes_key_aaus), 2) + RIGHT('00' + CONVERT(VARCHAR(6), abes_pos_ref), 2) AS 'Barcodeinhalt',
          CASE WHEN ISNULL(attr_zugabefaehig, 0) = 0 
               THEN '' 
            ELSE ISNULL((SELECT TOP 1 akzu_etikett FROM dbo.akzu WITH (NOLOCK) WHERE akzu_ab_vksoll <= arvk_vk_soll ORDER BY akzu_ab_vksoll DESC), '')
       END AS 'Zugabetext',
	   agru_fedas AS 'Fedas',
	   wgru_warengrp AS 'Warengruppe',
	   wgru_bez AS 'WarengruppeBez',
	   ofar_bez AS 'OnlineFarbe',
	   wass_bez AS 'Wasserschutz',
	   hoch_bez AS 'Hoehe',
	   brei_bez AS 'Breite',
	   tief_bez AS 'Tiefe',
	   okat_okat AS 'OnlinekategorieNr',
	   okat_bez AS 'OnlinekategorieName',
	   anla_bez AS 'Anlass',
	   omat_bez AS 'Obermaterial',
       apra_VkNeu AS Aktionspreis,
       attr_vers_vers AS Verschluss,
	   dbo.FRD_ErmittleMarktplaetze(agru_mandant, agru_key_agru, aaus_key_aaus) AS Marktplaetze,
       aetg_groesse_us As EtikettengroesseUs,
       aetg_groesse_uk As EtikettengroesseUk,
       aetg_groesse_eu As EtikettengroesseEu,
       attr_wechselfussbett AS Wechselfussbett, 
       attr_wasserdicht AS Wasserdicht,       
       napl_bez AS NachProduktionsland,
       nama_bez AS NachMarke,
       napr_bez AS NachProdukt,
       nave_bez AS NachVerpackung,
       naen_bez AS NachEnergie,
       serv_bez AS Services,
       attr_grosshandel AS Grosshandel,
       attr_lieferzeit AS 'Lieferzeit',
       vart_bez AS Versandkostenart,
       attr_bestand_demo AS BestandDemo,
       attr_look_of_the_week AS LookOfTheWeek,
       attr_werbeartikel AS Werbeartikel,
       attr_sortiert AS Sortiert,       
       agru_ursprungsland AS Ursprungsland,
	   0 AS GesamtBestand,
	   0 AS GesamtBestandOnline,
	   0 AS GesamtBestandMarktplaetze,
	   shfv_Art AS Bestandsart
INTO dbo.#tmpExport
  FROM dbo.agru WITH (NOLOCK)
  LEFT JOIN dbo.aaus WITH (NOLOCK)
    ON aaus_mandant  = agru_mandant
   AND aaus_key_agru = agru_key_agru
  LEFT JOIN dbo.attr WITH (NOLOCK)
    ON attr_mandant  = agru_mandant
   AND attr_key_agru = agru_key_agru
   AND attr_key_aaus = aaus_key_aaus
  JOIN dbo.shop WITH (NOLOCK)
       ON shop_mandant = agru_mandant
  JOIN dbo.shfv WITH (NOLOCK)
       ON shfv_mandant = agru.agru_mandant 
   AND shfv_key_shop = shop_Key_shop
   AND shfv_Art = 1 --Bestand
  JOIN dbo.fili WITH (NOLOCK)
       ON fili_mandant = agru.agru_mandant 
   AND fili_key_fili = shfv_key_fili
   AND fili_key_fili > 0
   AND fili_deldat IS NULL
  LEFT JOIN dbo.abes WITH (NOLOCK)
    ON abes_mandant  = agru_mandant
   AND abes_key_agru = agru_key_agru
   AND abes_key_aaus = aaus_key_aaus
   AND abes_key_fili = fili_key_fili
  LEFT JOIN dbo.farb WITH (NOLOCK)
    ON farb_mandant = agru_mandant
   AND farb_farbe   = aaus_farbe
  LEFT JOIN dbo.grps WITH (NOLOCK)
    ON grps_mandant = agru_mandant
   AND grps_gg      = agru_gg
   AND grps_pos_ref = abes_pos_ref
  LEFT JOIN dbo.trmk WITH (NOLOCK)
    ON trmk_mandant   = agru_mandant
   AND trmk_trademark = agru_trademark
  LEFT JOIN dbo.sais WITH (NOLOCK)
    ON sais_mandant    = agru_mandant
   AND sais_key_saison = agru_key_saison
  LEFT JOIN dbo.lief WITH (NOLOCK)
    ON lief_mandant  = agru_mandant
   AND lief_key_lief = agru_key_lief
  LEFT JOIN dbo.aean WITH (NOLOCK)
    ON aean_mandant  =  agru_mandant
   AND aean_key_agru =  agru_key_agru
   AND aean_key_aaus =  aaus_key_aaus
   AND aean_pos_ref  =  abes_pos_ref
   AND aean_key_lief IS NOT NULL
  LEFT JOIN dbo.mans WITH (NOLOCK)
    ON mans_mandant = agru_mandant
  LEFT JOIN dbo.arek WITH (NOLOCK)
    ON arek_mandant  = agru_mandant
   AND arek_key_agru = agru_key_agru
   AND arek_key_aaus = aaus_key_aaus
   AND arek_ab = (SELECT MAX(arek_ab) 
                    FROM dbo.arek a WITH (NOLOCK)
                   WHERE a.arek_mandant  = agru_mandant
                     AND a.arek_key_agru = agru_key_agru
                     AND a.arek_key_aaus = aaus_key_aaus 
                     AND a.arek_ab <= GETDATE())
   AND arek_pos_ref  = (SELECT MIN(arek_pos_ref) 
                          FROM dbo.arek b WITH (NOLOCK)
                         WHERE b.arek_mandant  =  agru_mandant
                           AND b.arek_key_agru =  agru_key_agru
                           AND b.arek_key_aaus =  aaus_key_aaus
                           AND b.arek_pos_ref  >= abes_pos_ref
                           AND b.arek_ab       =  arek.arek_ab)
  LEFT JOIN dbo.arvk WITH (NOLOCK)
    ON arvk_mandant  = agru_mandant
   AND arvk_key_agru = agru_key_agru
   AND arvk_key_aaus = aaus_key_aaus
   AND arvk_pos_ref  = arek_pos_ref
   AND arvk_ab       = arek_ab
   AND arvk_key_fili = (SELECT MAX(arvk_key_fili) 
                          FROM dbo.arvk  WITH (NOLOCK)
                         WHERE arvk_mandant  =  agru_mandant
                           AND arvk_key_agru =  agru_key_agru
                           AND arvk_key_aaus =  aaus_key_aaus
                           AND arvk_key_fili IN (0, abes_key_fili)
                           AND arvk_ab       = arek.arek_ab)
  LEFT JOIN dbo.apra  WITH (NOLOCK) ON apra_mandant = agru_mandant 
                    AND apra_key_agru = agru_key_agru  
                    AND apra_pos_ref = arek_pos_ref 
                    AND GETDATE() BETWEEN apra_von AND apra_bis
  LEFT JOIN dbo.mwst WITH (NOLOCK)
    ON mwst_mandant  = agru_mandant
   AND mwst_key_mwkz = agru_key_mwkz
   AND mwst_land     = fili_land
   AND mwst_ab       = (SELECT MAX(mwst_ab)
                          FROM dbo.mwst WITH (NOLOCK)
                         WHERE mwst_mandant  =  agru_mandant
                           AND mwst_key_mwkz =  agru_key_mwkz
                           AND mwst_land     =  fili_land
                           AND mwst_ab       <= GETDATE())
  LEFT JOIN dbo.weit WITH (NOLOCK)
    ON weit_mandant = agru_mandant
   AND weit_weite   = aaus_weite
  LEFT JOIN dbo.absa WITH (NOLOCK)
    ON absa_mandant = agru_mandant
   AND absa_absa    = aaus_absa
  LEFT JOIN dbo.form WITH (NOLOCK)
    ON form_mandant = agru_mandant
   AND form_form    = aaus_form
  LEFT JOIN dbo.matr WITH (NOLOCK)
    ON matr_mandant = agru_mandant
   AND matr_matr    = aaus_matr
  LEFT JOIN dbo.sohl WITH (NOLOCK)
    ON sohl_mandant = agru_mandant
   AND sohl_sohle   = aaus_sohle
  LEFT JOIN dbo.futt WITH (NOLOCK)
    ON futt_mandant = agru_mandant
   AND futt_futter  = aaus_futter
  LEFT JOIN dbo.lage WITH (NOLOCK)
    ON lage_mandant = agru_mandant
   AND lage_lagerplatz = aaus_lagerplatz
  LEFT JOIN dbo.wgru WITH (NOLOCK)
    ON wgru_mandant  = agru_mandant
   AND wgru_warengrp = agru_warengrp
  LEFT JOIN dbo.shag WITH (NOLOCK)
    ON shag_mandant  = agru_mandant
   AND shag_key_agru = agru_key_agru
  LEFT JOIN dbo.ofar WITH (NOLOCK)
    ON ofar_mandant  = attr_mandant
   AND ofar_key_ofar = attr_key_ofar
  LEFT JOIN dbo.omat WITH (NOLOCK)
    ON omat_mandant  = attr_mandant
   AND omat_key_omat = attr_key_omat
  LEFT JOIN dbo.okat WITH (NOLOCK)
    ON okat_mandant  = attr_mandant
   AND okat_key_okat = attr_key_okat
  LEFT JOIN dbo.wass WITH (NOLOCK)
    ON wass_mandant  = attr_mandant
   AND wass_key_wass = attr_key_wass
  LEFT JOIN dbo.einl WITH (NOLOCK)
    ON einl_mandant  = attr_mandant
   AND einl_key_einl = attr_key_einl
  LEFT JOIN dbo.hoch WITH (NOLOCK)
    ON hoch_mandant  = attr_mandant
   AND hoch_key_hoch = attr_key_hoch
  LEFT JOIN dbo.brei WITH (NOLOCK)
    ON brei_mandant  = attr_mandant
   AND brei_key_brei = attr_key_brei
  LEFT JOIN dbo.tief WITH (NOLOCK)
    ON tief_mandant  = attr_mandant
   AND tief_key_tief = attr_key_tief
  LEFT JOIN dbo.anla WITH (NOLOCK)
    ON anla_mandant  = attr_mandant
   AND anla_key_anla = attr_key_anla
  LEFT JOIN dbo.aetg WITH (NOLOCK)
    ON aetg_mandant  = agru_mandant
   AND aetg_key_agru = agru_key_agru
   AND aetg_key_aaus = aaus_key_aaus
   AND aetg_pos_ref = abes_pos_ref
  LEFT JOIN dbo.napl WITH (NOLOCK)
    ON napl_mandant = agru_mandant
   AND napl_key_napl = attr_key_napl
  LEFT JOIN dbo.nama WITH (NOLOCK)
    ON nama_mandant = agru_mandant
   AND nama_key_nama = attr_key_nama
  LEFT JOIN dbo.napr WITH (NOLOCK)
    ON napr_mandant = agru_mandant
   AND napr_key_napr = attr_key_napr
  LEFT JOIN dbo.nave WITH (NOLOCK)
    ON nave_mandant = agru_mandant
   AND nave_key_nave = attr_key_nave
  LEFT JOIN dbo.naen WITH (NOLOCK)
    ON naen_mandant = agru_mandant
   AND naen_key_naen = attr_key_naen
  LEFT JOIN dbo.serv WITH (NOLOCK)
    ON serv_mandant = agru_mandant
   AND serv_key_serv = attr_key_serv
  LEFT JOIN dbo.vart WITH (NOLOCK)
    ON vart_mandant = agru_mandant
   AND vart_key_vart = attr_key_vart

 WHERE agru_mandant = @Mandant
   AND abes_m_bestand - ISNULL(shop_bestand_minus, 0) > 0
   AND agru_deldat IS NULL
    <<PlatzhalterWhere>>
ORDER BY agru_key_agru, abes_pos_ref, aean_ean13, aean_counter, fili_fili


UPDATE dbo.#tmpExport SET GesamtBestand = ISNULL((SELECT SUM(b.Bestand) FROM dbo.#tmpExport b
                                                   WHERE b.KeyAgru       = #tmpExport.KeyAgru
                                                     AND b.KeyAaus       = #tmpExport.KeyAaus
                                                     AND b.Groessenindex = #tmpExport.Groessenindex), 0),
		                  GesamtBestandOnline = ISNULL((SELECT SUM(abes_m_bestand - ISNULL(shop_gesamtbestand_minus, 0)) 
					                                 FROM dbo.#tmpAbesBestand
					                                 LEFT JOIN dbo.shop WITH (NOLOCK) 
                                                            ON shop_mandant = @Mandant 
					  							   AND shop_Key_shop = @KeyShop
                                                         WHERE abes_key_agru = #tmpExport.KeyAgru 
                                                           AND abes_key_aaus = #tmpExport.KeyAaus 
                                                           AND abes_pos_ref  = #tmpExport.Groessenindex
					                                       AND abes_key_fili IN (SELECT shfv_key_fili FROM dbo.#tmpFiliGesamtbestand)
					  									   AND (abes_m_bestand - ISNULL(shop_gesamtbestand_minus, 0)) > 0), 0),
					  GesamtBestandMarktplaetze = ISNULL((SELECT SUM(abes_m_bestand - ISNULL(shop_gesamtbestand_markplatz_minus, 0)) 
					                                      FROM dbo.#tmpAbesBestand
					  		  					          LEFT JOIN dbo.shop WITH (NOLOCK) 
                                                                  ON shop_mandant = @Mandant
					  									     AND shop_Key_shop = @KeyShop
                                                               WHERE abes_key_agru = #tmpExport.KeyAgru 
                                                                 AND abes_key_aaus = #tmpExport.KeyAaus 
                                                                 AND abes_pos_ref  = #tmpExport.Groessenindex
					                                             AND abes_key_fili IN (SELECT shfv_key_fili FROM dbo.#tmpFiliGesamtbestandMarktplaetze)
					  											 AND (abes_m_bestand - ISNULL(shop_gesamtbestand_markplatz_minus, 0)) > 0), 0)

SELECT * FROM dbo.#tmpExport

DROP TABLE dbo.#tmpExport
DROP TABLE dbo.#tmpAbesBestand
DROP TABLE dbo.#tmpFiliGesamtbestand
DROP TABLE dbo.#tmpFiliGesamtbestandMarktplaetze";                  
    }

        /// <summary>
        /// Public export entry that leaves EkNetto at 0 for every row; see
        /// _ErmittelUndSchreibeDaten for the sequence.
        /// </summary>
        public FehlerObjekt ErmittelUndSchreibeDatenOhneEkNetto(ServerParameter serverParameter, IList<Filterkriterium> filter, int keyShop, string datei)
        {
            return _ErmittelUndSchreibeDaten(serverParameter, filter, keyShop, datei, false);
        }

        /// <summary>
        /// Public export entry that fills EkNetto from the query. Apart from that column, its
        /// output matches ErmittelUndSchreibeDatenOhneEkNetto.
        /// </summary>
        public FehlerObjekt ErmittelUndSchreibeDatenMitEkNetto(ServerParameter serverParameter, IList<Filterkriterium> filter, int keyShop, string datei)
        {
            return _ErmittelUndSchreibeDaten(serverParameter, filter, keyShop, datei, true);
        }

        /// <summary>
        /// Returns rows as objects instead of writing a file. _KeyShop is stored first because
        /// _ErstelleParameterliste reads it when the base query builds its parameters. The
        /// direct-write flag is false outside an export, so every row lands in the returned
        /// collection.
        /// </summary>
        public ObservableCollection<SchaufensterArtikelExport> HoleMitFilterUndKeyShop(ServerParameter serverParameter, IList<Filterkriterium> filter, int keyShop)
        {
            _KeyShop = keyShop;
            return HoleAlleFuerFilter(serverParameter, filter);
        }

        /// <summary>
        /// Order matters: parameters are checked first, so a null file name throws before the
        /// writer touches any file. A fresh FehlerObjekt collects row and packing errors for this
        /// call only. The direct-write flag is set just around the query, so each row is written
        /// the moment it is mapped and never kept in memory. Packing runs even when rows failed,
        /// and the collected messages are returned instead of thrown.
        /// </summary>
        private FehlerObjekt _ErmittelUndSchreibeDaten(ServerParameter serverParameter, IList<Filterkriterium> filter, int keyShop, string datei, bool ekNettoExportieren)
        {
            _PruefeParameter(serverParameter, keyShop, datei, ekNettoExportieren);
            _SchaufensterArtikelExportSchreiber.BereiteCsvExportVor(datei);

            AktuelleFehlermeldungen = new FehlerObjekt();
            _SchreibeExportdateiDirekt = true;
            _HoleAlleFuerFilter(serverParameter, filter, _SqlSelectAlle);
            _SchreibeExportdateiDirekt = false;
            _PackeUndVerschiebeCsvExport();

            return AktuelleFehlermeldungen;
        }
        /// <summary>
        /// Reads option 527 before the base initialisation so the Innenmaterial decision is fixed
        /// before any rows are mapped.
        /// </summary>
        protected override void _Initialisiere()
        {
            _PruefeGeaenderteEigenschaftsbezeichnungen();

            base._Initialisiere();
        }

        protected override Dictionary<string, object> _ErstelleParameterliste()
        {
            Dictionary<string, object> parameterliste = base._ErstelleParameterliste();
            parameterliste.Add("@KeyShop", _KeyShop);
            return parameterliste;
        }

        /// <summary>
        /// Any non-empty string stored for option 527 switches Innenmaterial to empty. A null or
        /// empty value keeps the Futter column.
        /// </summary>
        private void _PruefeGeaenderteEigenschaftsbezeichnungen()
        {
            _EigenschaftFutterIstGeaendert = !String.IsNullOrEmpty(_HoleBezeichnungFuer(527));
        }

        /// <summary>
        /// Uses the inherited _ServerParameter, so it only gives a result after that field has been
        /// set for the current call.
        /// </summary>
        private String _HoleBezeichnungFuer(int option)
        {
            return _OptiService.HoleStringWert(_ServerParameter, option);
        }

        /// <summary>
        /// Drains the reader completely, building each object through the inherited
        /// ErzeugeUndAktualisiereDatenObjektAus, which ends up in ErzeugeDatenObjektAus. In
        /// direct-write mode the list stays empty, and the CSV file is the only output.
        /// </summary>
        protected override void _LiesDatenInListeAus(IDataReader reader, IList<SchaufensterArtikelExport> ergebnisliste)
        {
            while (reader.Read())
            {
                SchaufensterArtikelExport artikel = ErzeugeUndAktualisiereDatenObjektAus(reader);
                if (!_SchreibeExportdateiDirekt)
                {
                    ergebnisliste.Add(artikel);
                }
            }
        }

        /// <summary>
        /// Turns any failure while packing or moving the file into a message in
        /// AktuelleFehlermeldungen, so the export call returns its errors instead of throwing at
        /// this last step.
        /// </summary>
        private void _PackeUndVerschiebeCsvExport()
        {
            try
            {
                _SchaufensterArtikelExportSchreiber.PackeUndVerschiebeCsvExport();
            }
            catch (Exception ex)
            {
                AktuelleFehlermeldungen.Add(ex.Message);
            }
        }


        /// <summary>
        /// Maps one result row by column alias, so every name here must match an alias in
        /// _SqlSelectAlle. FarbeSuche1 takes the OnlineFarbe column. EkNetto is 0 unless this call
        /// asked for it, and Innenmaterial depends on _EigenschaftFutterIstGeaendert. If any read
        /// throws, artikel stays null and null is returned. The message is recorded, and direct
        /// writing is switched off for the rest of the query, so later rows go into the result list
        /// instead of the file.
        /// </summary>
        public override SchaufensterArtikelExport ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            SchaufensterArtikelExport artikel = null;

            try
            {
                artikel = new SchaufensterArtikelExport()
                {
                    Identnummer = _ErmittleWert<string>(datensatz, "Identnummer"),
                    Artikelnummer = _ErmittleWert<string>(datensatz, "Artikelnummer"),
                    IdentNr = _ErmittleWert<int>(datensatz, "IdentNr"),
                    KeyAgru = _ErmittleWert<int>(datensatz, "KeyAgru"),
                    KeyAaus = _ErmittleWert<byte>(datensatz, "KeyAaus"),
                    AnzahlBilder = _ErmittleWert<byte>(datensatz, "AnzahlBilder"),
                    Herstellerartikelnummer = _ErmittleWert<string>(datensatz, "Herstellerartikelnummer"),
                    Artikelname = _ErmittleWert<string>(datensatz, "Artikelname"),
                    Bestand = _ErmittleWert<decimal>(datensatz, "Bestand"),
                    Farbe = _ErmittleWert<string>(datensatz, "Farbe"),
                    FarbeSuche1 = _ErmittleWert<string>(datensatz, "OnlineFarbe"),
                    HerstellerFarbbezeichnung = _ErmittleWert<string>(datensatz, "HerstellerFarbbezeichnung"),
                    Groessengang = _ErmittleWert<string>(datensatz, "Groessengang"),
                    Groesse = _ErmittleWert<string>(datensatz, "Groesse"),
                    DruckGroesse = _ErmittleWert<string>(datensatz, "DruckGroesse"),
                    Marke = _ErmittleWert<string>(datensatz, "Marke"),
                    Saison = _ErmittleWert<string>(datensatz, "Saison"),
                    Ean = _ErmittleWert<string>(datensatz, "EAN"),
                    Waehrung = _ErmittleWert<string>(datensatz, "Waehrung"),
                    Preis = _ErmittleWert<decimal>(datensatz, "Preis"),
                    ReduzierterPreis = _ErmittleWert<decimal>(datensatz, "ReduzierterPreis"),
                    GrundPreis = _ErmittleWert<decimal>(datensatz, "GrundPreis"),
                    EkNetto = _EkNettoExportieren ? _ErmittleWert<decimal>(datensatz, "EkNetto") : 0,
                    EkBrutto = _ErmittleWert<decimal>(datensatz, "EkBrutto"),
                    Kategorien = _ErmittleWert<string>(datensatz, "Kategorien"),
                    Steuersatz = _ErmittleWert<decimal>(datensatz, "Steuersatz"),
                    Groessenindex = _ErmittleWert<byte>(datensatz, "Groessenindex"),
                    FilialGln = _ErmittleWert<string>(datensatz, "FilialGln"),
                    HerstellerGln = _ErmittleWert<string>(datensatz, "HerstellerGln"),
                    Weite = _ErmittleWert<string>(datensatz, "Weite"),
                    Absatz = _ErmittleWert<string>(datensatz, "Absatz"),
                    Form = _ErmittleWert<string>(datensatz, "Form"),
                    Material = _ErmittleWert<string>(datensatz, "Material"),
                    Innenmaterial = _EigenschaftFutterIstGeaendert ? String.Empty : _ErmittleWert<string>(datensatz, "Futter"),
                    Sohle = _ErmittleWert<string>(datensatz, "Sohle"),
                    Onlineshopbeschreibung = _ErmittleWert<string>(datensatz, "Onlineshopbeschreibung"),
                    BildId = _ErmittleWert<decimal?>(datensatz, "BildId"),
                    Barcodeinhalt = _ErmittleWert<string>(datensatz, "Barcodeinhalt"),
                    Zugabetext = _ErmittleWert<string>(datensatz, "Zugabetext"),
                    Fedas = _ErmittleWert<string>(datensatz, "Fedas"),
                    Warengruppe = _ErmittleWert<string>(datensatz, "Warengruppe"),
                    WarengruppeBez = _ErmittleWert<string>(datensatz, "WarengruppeBez"),
                    Wasserschutz = _ErmittleWert<string>(datensatz, "Wasserschutz"),
                    Hoehe = _ErmittleWert<string>(datensatz, "Hoehe"),
                    Breite = _ErmittleWert<string>(datensatz, "Breite"),
                    Tiefe = _ErmittleWert<string>(datensatz, "Tiefe"),
                    OnlinekategorieNr = _ErmittleWert<string>(datensatz, "OnlinekategorieNr"),
                    OnlinekategorieName = _ErmittleWert<string>(datensatz, "OnlinekategorieName"),
                    Anlass = _ErmittleWert<string>(datensatz, "Anlass"),
                    Obermaterial = _ErmittleWert<string>(datensatz, "Obermaterial"),
                    Wechselfussbett = _ErmittleWert<bool>(datensatz, "Wechselfussbett"),
                    Wasserdicht = _ErmittleWert<bool>(datensatz, "Wasserdicht"),
                    Aktionspreis = _ErmittleWert<decimal?>(datensatz, "Aktionspreis"),
                    Lagerplatz = _ErmittleWert<string>(datensatz, "Lagerplatz"),
                    Verschluss = _ErmittleWert<string>(datensatz, "Verschluss"),
                    GesamtBestand = _ErmittleWert<int>(datensatz, "GesamtBestand"),
                    EtikettengroesseUs = _ErmittleWert<string>(datensatz, "EtikettengroesseUs"),
                    EtikettengroesseUk = _ErmittleWert<string>(datensatz, "EtikettengroesseUk"),
                    EtikettengroesseEu = _ErmittleWert<string>(datensatz, "EtikettengroesseEu"),
                    GesamtBestandOnline = _ErmittleWert<int>(datensatz, "GesamtBestandOnline"),
                    GesamtBestandMarktplaetze = _ErmittleWert<int>(datensatz, "GesamtBestandMarktplaetze"),
                    NachProduktionsland = _ErmittleWert<string>(datensatz, "NachProduktionsland"),
                    NachMarke = _ErmittleWert<string>(datensatz, "NachMarke"),
                    NachProdukt = _ErmittleWert<string>(datensatz, "NachProdukt"),
                    NachVerpackung = _ErmittleWert<string>(datensatz, "NachVerpackung"),
                    NachEnergie = _ErmittleWert<string>(datensatz, "NachEnergie"),
                    Services = _ErmittleWert<string>(datensatz, "Services"),
                    Grosshandel = _ErmittleWert<bool>(datensatz, "Grosshandel"),
                    Lieferzeit = _ErmittleWert<short>(datensatz, "Lieferzeit"),
                    Versandkostenart = _ErmittleWert<string>(datensatz, "Versandkostenart"),
                    BestandDemo = _ErmittleWert<short>(datensatz, "BestandDemo"),
                    LookOfTheWeek = _ErmittleWert<bool>(datensatz, "LookOfTheWeek"),
                    Werbeartikel = _ErmittleWert<bool>(datensatz, "Werbeartikel"),
                    Sortiert = _ErmittleWert<bool>(datensatz, "Sortiert"),
                    Ursprungsland = _ErmittleWert<string>(datensatz, "Ursprungsland"),
                    Marktplaetze = _ErmittleWert<string>(datensatz, "Marktplaetze"),
                };

                // Runs before the CSV line is written, so whatever the finder sets on the article
                // is part of the exported line.
                _SchaufensterArtikelMarktplatzErmittler.ErmittleMarktplaetze(_ServerParameter, artikel);

                // Only during an export call is the finished article written here. Rows that fail
                // above are never written, because the exception skips this step.
                if (_SchreibeExportdateiDirekt)
                {
                    _SchaufensterArtikelExportSchreiber.SchreibeCsvZeile(artikel);
                }
            }
            catch (Exception ex)
            {
                _SchreibeExportdateiDirekt = false;
                AktuelleFehlermeldungen.Add(ex.Message);
            }

            return artikel;
        }

        /// <summary>
        /// Validates the server parameters through the base check and rejects a null file name. An
        /// empty string passes. Only then are the shop key and EkNetto choice stored for the query
        /// and mapping hooks.
        /// </summary>
        private void _PruefeParameter(ServerParameter serverParameter, int keyShop, String datei, bool ekNettoExportieren)
        {
            _PruefeServerParameter(serverParameter);

            if (datei == null)
            {
                throw new ArgumentNullException("datei");
            }

            _KeyShop = keyShop;
            _EkNettoExportieren = ekNettoExportieren;
        }

        protected override void _PruefeSchluesselFelder(SchaufensterArtikelExport element)
        {
            throw new NotImplementedException();
        }

        protected override IDataParameter[] _ErstelleParameterListeFuerLoeschung(SchaufensterArtikelExport element)
        {
            throw new NotImplementedException();
        }

        protected override IDataParameter[] _ErstelleParameterListeFuerSpeicherung(SchaufensterArtikelExport element)
        {
            throw new NotImplementedException();
        }
    }
}
