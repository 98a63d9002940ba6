/*
 * Collapses PreismodulArtikel rows into one row per group, where the grouping mode decides which
 * of branch (fili) and price step (pos_ref) are dropped from the key. Gruppiere first stores the
 * input in _OrgDaten, then runs one grouping query that writes a new list to _NeuDaten. Each group
 * becomes a fresh row whose quantity and value fields are sums over the group. Its descriptive
 * fields are copied from one representative row chosen per mode. Both fields are overwritten on
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class PreismodulArtikelGruppierer : IPreismodulArtikelGruppierer
    {
        #region interne Felder

        private IList<PreismodulArtikel> _OrgDaten;
        private IList<PreismodulArtikel> _NeuDaten;

        #endregion

        #region oeffentliche Methoden

        /// <summary>
        /// Mode 0 and any unknown value group by all five keys. Mode 1 merges price steps within a
        /// branch, mode 2 merges branches within a price step, and mode 3 merges both. An empty
        /// list yields an empty result.
        /// </summary>
        public IList<PreismodulArtikel> Gruppiere(IList<PreismodulArtikel> daten, byte gruppierung)
        {
            _PruefeParameter(daten);
            switch (gruppierung)
            {
                case 0:
                    _KeineGruppierung();
                    break;
                case 1:
                    _PreisspruegeZusammenfassen();
                    break;
                case 2:
                    _FilialenZusammenfassen();
                    break;
                case 3:
                    _FilialenUndPreisspruengeZusammenfassen();
                    break;
                default:
                    _KeineGruppierung();
                    break;
            }
            return _NeuDaten;
        }

        /// <summary>
        /// This must run before any grouping method, because those read _OrgDaten rather than a
        /// parameter.
        /// </summary>
        private void _PruefeParameter(IList<PreismodulArtikel> daten)
        {
            if (daten == null)
            {
                throw new ArgumentNullException("daten");
            }
            _OrgDaten = daten;
        }

        #endregion

        #region ExternForSpeed:0

        /// <summary>
        /// Only client, article group and variant stay in the key, so all branches and price steps
        /// of one variant become one row.
        /// </summary>
        private void _FilialenUndPreisspruengeZusammenfassen()
        {
            _NeuDaten = (from art in _OrgDaten
                         group art by new { art.pmap_mandant, art.pmap_key_agru, art.pmap_key_aaus } into artikel
                         select _ErstelleFuerFilialenUndPreisspruengeZusammenfassen(artikel)).ToList();
        }

        private PreismodulArtikel _ErstelleFuerFilialenUndPreisspruengeZusammenfassen(IGrouping<object, PreismodulArtikel> artikel)
        {
            var artZeile = _ErstelleAusBasisMitSummen(artikel);
            // The representative is chosen in two steps: first the largest arvk_pos_ref, then
            // among rows whose pmap_pos_ref equals it the smallest branch key. Min throws if no
            // row has that pmap_pos_ref. Example: rows (pos 1, fili 2), (pos 2, fili 5), (pos 2,
            // fili 3) with matching arvk values give pos 2, fili 3.
            var posref = artikel.Max(x => x.arvk_pos_ref);
            var fili = artikel.Where(x => x.pmap_pos_ref == posref).Min(x => x.pmap_key_fili);
            var artbase = artikel.First(x => x.pmap_pos_ref == posref && x.pmap_key_fili == fili);
            _SetzeStammdaten(artZeile, artbase);
            // This runs after _SetzeStammdaten so the zeroed branch fields win over the copied
            // ones. pmap_key_fili keeps the representative's branch key.
            _SetzeFiliAuf0(artZeile);
            return artZeile;
        }

        /// <summary>
        /// This marks a row as covering several branches: the branch keys and the arvk_fili and
        /// abes_fili amounts are cleared.
        /// </summary>
        private static void _SetzeFiliAuf0(PreismodulArtikel art)
        {
            art.abes_key_fili = 0;
            art.arvk_key_fili = 0;
            art.arvk_fili = new decimal(0);
            art.abes_fili = new decimal(0);
        }

        #endregion

        #region ExternForSpeed:1

        private void _FilialenZusammenfassen()
        {
            _NeuDaten = (from art in _OrgDaten
                         group art by new { art.pmap_mandant, art.pmap_key_agru, art.pmap_key_aaus, art.pmap_pos_ref } into artikel
                         select _ErstelleFuerFilialenZusammenfassen(artikel)).ToList();
        }

        private PreismodulArtikel _ErstelleFuerFilialenZusammenfassen(IGrouping<object, PreismodulArtikel> artikel)
        {
            var artZeile = _ErstelleAusBasisMitSummen(artikel);
            // Within one price step, the row of the lowest branch key supplies the master data.
            var fili = artikel.Min(x => x.pmap_key_fili);
            var artbase = artikel.First(x => x.pmap_key_fili == fili);
            _SetzeStammdaten(artZeile, artbase);
            _SetzeFiliAuf0(artZeile);
            return artZeile;
        }

        #endregion

        #region ExternForSpeed:2

        private void _PreisspruegeZusammenfassen()
        {
            _NeuDaten = (from art in _OrgDaten
                         group art by new { art.pmap_mandant, art.pmap_key_agru, art.pmap_key_aaus, art.pmap_key_fili } into artikel
                         select _ErstelleFuerPreisspruengeZusammenfassen(artikel)).ToList();
        }

        private PreismodulArtikel _ErstelleFuerPreisspruengeZusammenfassen(IGrouping<object, PreismodulArtikel> artikel)
        {
            var artZeile = _ErstelleAusBasisMitSummen(artikel);
            // The latest price step is picked via arvk_pos_ref but matched against pmap_pos_ref.
            // First throws when no row in the branch matches.
            var posref = artikel.Max(x => x.arvk_pos_ref);
            var artbase = artikel.First(x => x.pmap_pos_ref == posref);
            _SetzeStammdaten(artZeile, artbase);
            return artZeile;
        }

        #endregion

        #region ExternForSpeed:3

        private void _KeineGruppierung()
        {
            // Rows are merged only when all five keys are equal. Otherwise each row passes through
            // as a recomputed copy.
            _NeuDaten = (from art in _OrgDaten
                         group art by new { art.pmap_mandant, art.pmap_key_agru, art.pmap_key_aaus, art.pmap_key_fili, art.pmap_pos_ref } into artikel
                         select _ErstelleFuerKeineGruppierung(artikel)).ToList();
        }

        private PreismodulArtikel _ErstelleFuerKeineGruppierung(IGrouping<object, PreismodulArtikel> artikel)
        {
            var artZeile = _ErstelleAusBasisMitSummen(artikel);
            var artbase = artikel.First();
            _SetzeStammdaten(artZeile, artbase);
            return artZeile;
        }

        #endregion

        #region allgemeine Methoden

        /// <summary>
        /// Only the listed numeric fields are summed, for example bestand 3 and 5 give 8. All other
        /// fields stay at their defaults until _SetzeStammdaten fills them.
        /// </summary>
        private PreismodulArtikel _ErstelleAusBasisMitSummen(IGrouping<object, PreismodulArtikel> artikel)
        {
            var newArt = new PreismodulArtikel
            {
                abes_m_verkauft = artikel.Sum(x => x.abes_m_verkauft),
                abes_m_leihgabe = artikel.Sum(x => x.abes_m_leihgabe),
                abes_m_transfer = artikel.Sum(x => x.abes_m_transfer),
                abes_m_bestand = artikel.Sum(x => x.abes_m_bestand),
                bestand = artikel.Sum(x => x.bestand),
                dispo = artikel.Sum(x => x.dispo),
                prof_btekwert = artikel.Sum(x => x.prof_btekwert),
                prof_ekwert = artikel.Sum(x => x.prof_ekwert),
                prof_vkwert = artikel.Sum(x => x.prof_vkwert),
            };
            return newArt;
        }

        /// <summary>
        /// Copies key, master and price data from the representative onto the summed row. The arvk
        /// and abes branch and position keys are taken from the pmap values, not from their own
        /// columns.
        /// </summary>
        private void _SetzeStammdaten(PreismodulArtikel art, PreismodulArtikel artbase)
        {
            art.pmap_pos_ref = artbase.pmap_pos_ref;
            art.pmap_key_fili = artbase.pmap_key_fili;
            art.arvk_pos_ref = artbase.pmap_pos_ref;
            art.arvk_key_fili = artbase.pmap_key_fili;
            art.abes_key_fili = artbase.pmap_key_fili;
            art.arvk_fili = artbase.arvk_fili;
            art.abes_fili = artbase.abes_fili;

            art.pmap_mandant = artbase.pmap_mandant;
            art.pmap_key_pmak = artbase.pmap_key_pmak;
            art.pmap_key_pmap = artbase.pmap_key_pmap;
            art.pmap_key_agru = artbase.pmap_key_agru;
            art.pmap_key_aaus = artbase.pmap_key_aaus;
            art.sais_bez = artbase.sais_bez;
            art.manuell = artbase.manuell;
            art.pmap_deldat = artbase.pmap_deldat;
            art.pmap_deleditor = artbase.pmap_deleditor;

            art.grps_groesse = artbase.grps_groesse;
            art.grps_druck = artbase.grps_druck;

            art.agru_anr = artbase.agru_anr;
            art.agru_bez = artbase.agru_bez;
            art.agru_warengrp = artbase.agru_warengrp;
            art.agru_libez = artbase.agru_libez;
            art.agru_matchcode = artbase.agru_matchcode;
            art.agru_risiko = artbase.agru_risiko;
            art.agru_memo = artbase.agru_memo;
            art.agru_branche = artbase.agru_branche;
            art.agru_erlebnis = artbase.agru_erlebnis;
            art.akpo_lieferant = artbase.akpo_lieferant;
            art.akpo_ScanBox = artbase.akpo_ScanBox;
            art.akpo_weggefallen_am = artbase.akpo_weggefallen_am;
            art.abverkaufsquote = artbase.abverkaufsquote;
            art.lief_kurz = artbase.lief_kurz;

            art.aaus_war_eing_dat = artbase.aaus_war_eing_dat;
            art.aaus_lianr = artbase.aaus_lianr;
            art.aaus_farbe = artbase.aaus_farbe;
            art.aaus_absa = artbase.aaus_absa;
            art.aaus_form = artbase.aaus_form;
            art.aaus_futter = artbase.aaus_futter;
            art.aaus_lagerplatz = artbase.aaus_lagerplatz;
            art.aaus_matr = artbase.aaus_matr;
            art.aaus_sohle = artbase.aaus_sohle;
            art.aaus_weite = artbase.aaus_weite;
            art.aaus_bild_name = artbase.aaus_bild_name;

            art.trmk_trademark = artbase.trmk_trademark;
            art.trmk_bez = artbase.trmk_bez;

            art.arek_ek_waer = artbase.arek_ek_waer;
            art.arek_ek_lief = artbase.arek_ek_lief;
            art.arek_kurs = artbase.arek_kurs;
            art.pmap_vk_neu = artbase.pmap_vk_neu;
            art.pmap_kalkulation_neu = artbase.pmap_kalkulation_neu;
            art.arek_netto = artbase.arek_netto;
            art.arek_brutto = artbase.arek_brutto;

            art.arvk_vk_akt = artbase.arvk_vk_akt;
            art.arvk_vk_soll = artbase.arvk_vk_soll;
            art.arvk_vk_mond = artbase.arvk_vk_mond;
            art.arvk_vk_redu = artbase.arvk_vk_redu;
            art.arvk_aufs = artbase.arvk_aufs;

            #region Profitability

            art.profitability = artbase.profitability;

            #endregion
        }

        #endregion
    }
}
