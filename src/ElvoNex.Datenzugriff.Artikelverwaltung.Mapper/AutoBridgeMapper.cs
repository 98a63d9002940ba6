/*
 * Recomputes the summary of one import file with a single UPDATE that aggregates all its brie rows
 * into the matching brik row. It then reads that brik row back through a separate BrikMapper on
 * the same database access. The aggregation runs in the database, so no brie rows are loaded into
 * memory.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff.Artikelverwaltung.Interfaces;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung.Mapper
{
    /// <summary>
    /// Die Auswertung einer Standardbridge-Datei: zaehlt und summiert ihre Zeilen (dbo.brie) in ihren Eintrag (dbo.brik).
    /// Ein Artikel ist ein Hersteller mit einer Artikelnummer (wie BrieImportPruefer gruppiert); fehlerhaft ist eine Zeile mit
    /// einem Status, der weder "zeilenweise" noch "artikelweise geprueft" noch gespeichert ist; bereits erstellt sind die Zeilen,
    /// deren Artikel schon vorhanden ist (ImportStatus.KeyFehler).
    /// </summary>
    public class AutoBridgeMapper : DatenMapper<AutoBridge>, IAutoBridgeMapper
    {
        /// <summary>
        /// Helper columns: h is the manufacturer number as text, else a non-empty manufacturer
        /// name; n is the manufacturer article number, else brie_anr; g is the size, else a
        /// non-empty grps_druck. COALESCE makes a file without rows store 0 sums, and a row with a
        /// null price adds nothing to that value sum. A GTIN counts as faulty unless it is 8 to 14
        /// digits only, so a missing one and '12345' count, a 13-digit value does not. Missing EK
        /// counts only 0, missing VK counts null or 0.
        /// </summary>
        private const string _SqlAktualisiere = @"UPDATE dbo.brik SET
    brik_anzahl_datensaetze = a.datensaetze, brik_anzahl_artikel = a.artikel, brik_anzahl_artikel_plus_groesse = a.artikel_groesse,
    brik_anzahl_bilder = a.bilder, brik_anzahl_hersteller = a.hersteller, brik_bestand_menge = a.menge,
    brik_bestand_ek_brutto_wert = a.ek_brutto, brik_bestand_ek_netto_wert = a.ek_netto, brik_bestand_vk_soll_wert = a.vk_soll,
    brik_bestand_vk_redu_wert = a.vk_redu, brik_anzahl_fehlerhafte_gtins = a.gtins, brik_anzahl_fehlerhafte_positionen = a.fehlerhaft,
    brik_anzahl_ohne_ek_brutto = a.ohne_ek, brik_anzahl_ohne_groesse = a.ohne_groesse, brik_anzahl_ohne_hersteller = a.ohne_hersteller,
    brik_anzahl_ohne_saison = a.ohne_saison, brik_anzahl_ohne_vk_soll = a.ohne_vk, brik_anzahl_ohne_wg = a.ohne_wg,
    brik_anzahl_bereits_erstellte_artikel = a.erstellt
FROM (SELECT COUNT(*) AS datensaetze,
        COUNT(DISTINCT (h, n)) AS artikel,
        COUNT(DISTINCT (h, n, g)) AS artikel_groesse,
        COUNT(DISTINCT NULLIF(brie_bildname, '')) AS bilder,
        COUNT(DISTINCT h) AS hersteller,
        COALESCE(SUM(brie_bestand), 0) AS menge,
        COALESCE(SUM(brie_bestand * brie_ek_brutto), 0) AS ek_brutto,
        COALESCE(SUM(brie_bestand * brie_ek_netto), 0) AS ek_netto,
        COALESCE(SUM(brie_bestand * brie_vk_soll), 0) AS vk_soll,
        COALESCE(SUM(brie_bestand * brie_vk_redu), 0) AS vk_redu,
        COUNT(*) FILTER (WHERE COALESCE(brie_hersteller_gtin, '') !~ '^[0-9]{8,14}$') AS gtins,
        COUNT(*) FILTER (WHERE brie_importstatus NOT IN (1, 3, 7, 8)) AS fehlerhaft,
        COUNT(*) FILTER (WHERE brie_ek_brutto = 0) AS ohne_ek,
        COUNT(*) FILTER (WHERE g IS NULL) AS ohne_groesse,
        COUNT(*) FILTER (WHERE h IS NULL) AS ohne_hersteller,
        COUNT(*) FILTER (WHERE brie_key_saison IS NULL) AS ohne_saison,
        COUNT(*) FILTER (WHERE COALESCE(brie_vk_soll, 0) = 0) AS ohne_vk,
        COUNT(*) FILTER (WHERE COALESCE(brie_warengrp, '') = '') AS ohne_wg,
        COUNT(*) FILTER (WHERE brie_importstatus = 9) AS erstellt
      FROM (SELECT brie.*, COALESCE(brie_hersteller_nr::text, NULLIF(brie_hersteller_bez, '')) AS h,
                   COALESCE(NULLIF(brie_hersteller_anr, ''), brie_anr) AS n, COALESCE(NULLIF(brie_groesse, ''), NULLIF(brie_grps_druck, '')) AS g
            FROM dbo.brie WHERE brie_key_brik = @KeyBrik) b) a
WHERE brik_key_brik = @KeyBrik";

        public Brik AktualisiereBrik(ServerParameter serverParameter, int keyBrik)
        {
            _PruefeServerParameter(serverParameter);
            var parameter = new Dictionary<string, object> { { "@KeyBrik", keyBrik } };
            // If no brik row has this key, the UPDATE changes nothing and the read below returns
            // null.
            DbZugriff.FuehreBefehlAus(_SqlAktualisiere, parameter);

            // The fresh BrikMapper is given this mapper's database access, so the read goes over
            // the same access as the update.
            var brikMapper = new BrikMapper();
            brikMapper.InitialisiereMapper(DbZugriff);
            return brikMapper.HoleAlleFuerFilter(serverParameter,
                Filterkriterium.FilterkriterienFuer(Filtertyp.Normal, Operator.Gleich, "brik_key_brik", keyBrik)).FirstOrDefault();
        }
    }
}
