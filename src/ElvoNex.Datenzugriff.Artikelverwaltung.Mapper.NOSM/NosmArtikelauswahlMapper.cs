/*
 * Loads the stock rows that have both a minimum and a maximum quantity and turns them into reorder
 * articles. The SQL returns one row per branch, article, variant and size, sorted so that all
 * sizes of one branch and variant follow each other, and the reader folds each such run into one
 * NosmArtikel holding a list of NosmBuchungsmenge. HoleArtikelAuswahl adds the caller's filters
 * and optional article keys and chooses whether the supplier's MBM/MBW columns are read. The
 * generic select used by the base class reads them as 0.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung.Mapper.NOSM
{
    /// <summary>
    /// Die Artikel der NOS-Nachbestellung: je Filiale und Artikel (abes mit Min- und Max-Menge) ein NosmArtikel, je Größe eine
    /// Buchungsmenge mit Bestand (Bestand + Dispo), gültigem EK (arek) und VK (arvk, die der Filiale vor der allgemeinen).
    /// Hersteller ist der Lieferant des Artikels (Alias h), NOS-Lieferant der aus nosl; die VPE-Rundung sagt nosm.
    /// MBM/MBW (lief_mbm, lief_mbw) des Herstellers kommen nur mit Option 5010, sonst 0.
    /// </summary>
    public class NosmArtikelauswahlMapper : DatenMapper<NosmArtikel>, INosmArtikelauswahlMapper
    {
        /// <summary>
        /// &lt;&lt;Mbm&gt;&gt; and &lt;&lt;Mbw&gt;&gt; must be replaced before the text is run, and
        /// PlatzhalterWhere is where filter conditions go. Purchase price is the arek row with the
        /// latest start date not after today. For the sales price, arvk rows of branch 0 and of the
        /// stock row's branch are sorted by branch key descending, so for branch 3 a price for 3
        /// wins over one for 0 even if older, then the latest start date decides. nosm is joined on
        /// the nosl supplier if present, else the manufacturer.
        /// </summary>
        private const string _Sql = @"
SELECT abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_min_best, abes_max_best,
       abes_m_bestand + abes_m_dispo AS bestand, agru_anr, fili_kurz, fili_fili, h.lief_key_lief, nosl_key_lief,
       COALESCE(nosm_vpe_aufrunden, false) AS nosm_vpe_aufrunden,
       agru_vpe1, agru_vpe2, agru_vpe3, agru_vpe4, agru_vpe5, agru_vpe6, <<Mbm>> AS mbm, <<Mbw>> AS mbw,
       ek.arek_brutto, ek.arek_netto, ek.arek_ek_lief, ek.arek_kurs, COALESCE(vk.arvk_vk_akt, 0) AS arvk_vk_akt, vk.arvk_vk_soll
  FROM dbo.abes
  JOIN dbo.agru ON agru_mandant = abes_mandant AND agru_key_agru = abes_key_agru
  JOIN dbo.aaus ON aaus_mandant = abes_mandant AND aaus_key_agru = abes_key_agru AND aaus_key_aaus = abes_key_aaus
  JOIN dbo.lief h ON h.lief_mandant = agru_mandant AND h.lief_key_lief = agru_key_lief
  JOIN dbo.fili ON fili_mandant = abes_mandant AND fili_key_fili = abes_key_fili
  LEFT JOIN dbo.trmk ON trmk_mandant = agru_mandant AND trmk_trademark = agru_trademark
  LEFT JOIN dbo.sais ON sais_mandant = agru_mandant AND sais_key_saison = agru_key_saison
  LEFT JOIN dbo.wgru ON wgru_mandant = agru_mandant AND wgru_warengrp = agru_warengrp
  CROSS JOIN LATERAL (SELECT COALESCE((SELECT nose_aktiv FROM dbo.nose WHERE nose_mandant = agru_mandant AND nose_key_lief = h.lief_key_lief), false) AS nose_aktiv) n
  LEFT JOIN dbo.nosl ON nosl_mandant = abes_mandant AND nosl_key_agru = abes_key_agru AND nosl_key_aaus = abes_key_aaus
  LEFT JOIN dbo.nosm ON nosm_mandant = abes_mandant AND nosm_key_lief = COALESCE(nosl_key_lief, h.lief_key_lief)
  LEFT JOIN LATERAL (SELECT arek_brutto, arek_netto, arek_ek_lief, arek_kurs FROM dbo.arek
                      WHERE arek_mandant = abes_mandant AND arek_key_agru = abes_key_agru AND arek_key_aaus = abes_key_aaus
                        AND arek_pos_ref = abes_pos_ref AND arek_ab <= CURRENT_DATE ORDER BY arek_ab DESC LIMIT 1) ek ON true
  LEFT JOIN LATERAL (SELECT arvk_vk_akt, arvk_vk_soll FROM dbo.arvk
                      WHERE arvk_mandant = abes_mandant AND arvk_key_agru = abes_key_agru AND arvk_key_aaus = abes_key_aaus
                        AND arvk_pos_ref = abes_pos_ref AND arvk_key_fili IN (0, abes_key_fili) AND arvk_ab <= CURRENT_DATE
                      ORDER BY arvk_key_fili DESC, arvk_ab DESC LIMIT 1) vk ON true
 WHERE abes_min_best IS NOT NULL AND abes_max_best IS NOT NULL " + PlatzhalterWhere + @"
 ORDER BY abes_key_fili, agru_anr, abes_key_agru, abes_key_aaus, abes_pos_ref";

        public ObservableCollection<NosmArtikel> HoleArtikelAuswahl(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien, IList<int> listeKeyAgru,
            IList<Ferg> listeFerg, bool optionAbgabeMbmMbw, Dictionary<int, ListenDefinition> artikellistenDefinitionen)
        {
            // Copies the caller's list, or starts empty for null, so adding the article-key
            // condition never changes the caller's list.
            var filter = new List<Filterkriterium>(filterkriterien ?? new List<Filterkriterium>());
            // A null or empty key list adds no restriction, so all articles matching the other
            // filters are returned.
            if (listeKeyAgru != null && listeKeyAgru.Any())
            {
                filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.SelectIn, "abes_key_agru", listeKeyAgru.ToArray()));
            }
            // With the option off, both columns become the literal 0, so MBM and MBW read as 0.
            var sql = _Sql.Replace("<<Mbm>>", optionAbgabeMbmMbw ? "h.lief_mbm" : "0").Replace("<<Mbw>>", optionAbgabeMbmMbw ? "h.lief_mbw" : "0");
            return _HoleAlleFuerFilter(serverParameter, filter, sql);
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // Reads through the base class use this text with MBM and MBW fixed to 0.
            _SqlSelectAlle = _Sql.Replace("<<Mbm>>", "0").Replace("<<Mbw>>", "0");
        }

        /// <summary>Die Zeilen je Größe kommen nach Filiale und Artikel sortiert; gleiche Filiale und Ausführung ergeben einen NosmArtikel.</summary>
        protected override void _LiesDatenInListeAus(IDataReader reader, IList<NosmArtikel> ergebnisliste)
        {
            NosmArtikel artikel = null;
            while (reader.Read())
            {
                var zeile = ErzeugeUndAktualisiereDatenObjektAus(reader);
                // Grouping compares only branch, article and variant with the previous row, so it
                // relies on the ORDER BY keeping those rows together; rows (branch 1, article 10,
                // variant 1, size 1), (1, 10, 1, size 2), (1, 10, 2, size 1) give two articles,
                // the first with two quantities.
                if (artikel == null || artikel.abes_key_fili != zeile.abes_key_fili || artikel.abes_key_agru != zeile.abes_key_agru || artikel.abes_key_aaus != zeile.abes_key_aaus)
                {
                    // The first row of a run becomes the article itself, so its article-level
                    // fields come from that row; later rows only contribute their size data.
                    artikel = zeile;
                    artikel.Buchungsmengen = new List<NosmBuchungsmenge>();
                    ergebnisliste.Add(artikel);
                }
                artikel.Buchungsmengen.Add(new NosmBuchungsmenge
                {
                    FiliKey = zeile.abes_key_fili,
                    PosRef = _ErmittleWert<byte>(reader, "abes_pos_ref"),
                    Bestand = _ErmittleWert<decimal>(reader, "bestand"),
                    abes_min_best = _ErmittleWert<decimal?>(reader, "abes_min_best"),
                    abes_max_best = _ErmittleWert<decimal?>(reader, "abes_max_best"),
                    arek_brutto = _ErmittleWert<decimal?>(reader, "arek_brutto"),
                    arek_netto = _ErmittleWert<decimal?>(reader, "arek_netto"),
                    arek_ek_lief = _ErmittleWert<decimal?>(reader, "arek_ek_lief"),
                    arek_kurs = _ErmittleWert<decimal?>(reader, "arek_kurs"),
                    arvk_vk_akt = _ErmittleWert<decimal>(reader, "arvk_vk_akt"),
                    arvk_vk_soll = _ErmittleWert<decimal?>(reader, "arvk_vk_soll")
                });
            }
        }
    }
}
