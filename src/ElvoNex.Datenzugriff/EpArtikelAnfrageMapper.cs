/*
 * Looks up article variants with their display data and a branch price through one of three source
 * queries. _Hole puts the chosen source into _SqlArtikel in place of _PlatzhalterQuelle and
 * filters one column of the result for equality with the caller's value. Every source yields the
 * same columns (key_agru, key_aaus, pos_ref, barcode, etikett, key_fili), so the outer joins and
 * the price lookup work unchanged. The branch and the price date travel through the fields
 * _KeyFili and _Preisdatum: _Hole sets them, and _ErstelleParameterliste turns them into @KeyFili
 * and @Preisdatum.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Artikel (Ausfuehrung und Groesse) nach Artikelbarcode (aean), Etikettenbarcode (epza) oder Lagerplatz (aaus),
    /// mit Farbe, Groesse, Hersteller, Bildname und dem Verkaufspreis (arvk) der Filiale zum Preisdatum
    /// (ohne Filiale: Filiale 0, heute).
    /// </summary>
    public class EpArtikelAnfrageMapper : DatenMapper<EpArtikel>, IEpArtikelAnfrageMapper
    {
        private const string _PlatzhalterQuelle = "<<PlatzhalterQuelle>>";

        /// <summary>
        /// The inner joins on agru and aaus drop source rows whose article is deleted, missing or
        /// of another mandant, and missing maker, colour or size text comes back as ''. The price
        /// subquery takes one arvk row: the source's branch before branch 0, then the newest
        /// arvk_ab on or before the price date, then the smallest arvk_pos_ref not below the
        /// source's pos_ref. Example: pos_ref 4, with arvk rows at pos_ref 2, 5 and 7 for the same
        /// branch and date, picks 5. With no matching row, all three prices are 0.
        /// </summary>
        private const string _SqlArtikel = @"
SELECT agru_key_agru                      AS KeyAgru,
       aaus_key_aaus                      AS KeyAaus,
       q.pos_ref                          AS PosRef,
       q.barcode                          AS Barcode,
       q.etikett                          AS Etikettenbarcode,
       agru_anr                           AS Artikelnummer,
       COALESCE(agru_bez, '')             AS Artikelbezeichnung,
       COALESCE(farb_bez, aaus_farbe, '') AS Farbe,
       COALESCE(grps_groesse, '')         AS Groesse,
       COALESCE(aaus_lagerplatz, '')      AS Lagerplatz,
       COALESCE(lief_kurz, '')            AS Hersteller,
       COALESCE(preis.arvk_vk_soll, 0)    AS VkSoll,
       COALESCE(preis.arvk_vk_redu, 0)    AS VkRedu,
       COALESCE(preis.arvk_mond, 0)       AS VkEmpf,
       aaus_bild_name                     AS Bildname
  FROM (" + _PlatzhalterQuelle + @") q
  JOIN dbo.agru WITH (NOLOCK)
    ON agru_mandant  = @Mandant
   AND agru_key_agru = q.key_agru
   AND agru_deldat IS NULL
  JOIN dbo.aaus WITH (NOLOCK)
    ON aaus_mandant  = agru_mandant
   AND aaus_key_agru = q.key_agru
   AND aaus_key_aaus = q.key_aaus
  LEFT JOIN dbo.lief WITH (NOLOCK)
    ON lief_mandant  = agru_mandant
   AND lief_key_lief = agru_key_lief
  LEFT JOIN dbo.farb WITH (NOLOCK)
    ON farb_mandant = agru_mandant
   AND farb_farbe   = aaus_farbe
  LEFT JOIN dbo.grps WITH (NOLOCK)
    ON grps_mandant = agru_mandant
   AND grps_gg      = agru_gg
   AND grps_pos_ref = q.pos_ref
  LEFT JOIN LATERAL (SELECT arvk_vk_soll, arvk_vk_redu, arvk_mond
                       FROM dbo.arvk
                      WHERE arvk_mandant  = agru_mandant
                        AND arvk_key_agru = q.key_agru
                        AND arvk_key_aaus = q.key_aaus
                        AND arvk_pos_ref >= q.pos_ref
                        AND arvk_key_fili IN (0, q.key_fili)
                        AND arvk_ab <= CAST(@Preisdatum AS date)
                      ORDER BY arvk_key_fili DESC, arvk_ab DESC, arvk_pos_ref
                      LIMIT 1) preis ON TRUE
 WHERE 1 = 1 " + PlatzhalterWhere + @"
 ORDER BY agru_anr, aaus_key_aaus, q.pos_ref";

        private const string _QuelleAean = @"
SELECT aean_key_agru AS key_agru, aean_key_aaus AS key_aaus, aean_pos_ref AS pos_ref,
       aean_ean13 AS barcode, CAST(NULL AS varchar) AS etikett, CAST(@KeyFili AS integer) AS key_fili
  FROM dbo.aean WITH (NOLOCK)
 WHERE aean_mandant = @Mandant";

        private const string _QuelleEpza = @"
SELECT epza_key_agru AS key_agru, epza_key_aaus AS key_aaus, epza_pos_ref AS pos_ref,
       epza_barcode_artikel AS barcode, epza_barcode_etikett AS etikett, epza_key_fili AS key_fili
  FROM dbo.epza WITH (NOLOCK)";

        /// <summary>
        /// Storage-place source: every variant of the mandant with pos_ref 0. The size join
        /// therefore looks for pos_ref 0, and the price may come from any arvk_pos_ref.
        /// </summary>
        private const string _QuelleLagerplatz = @"
SELECT aaus_key_agru AS key_agru, aaus_key_aaus AS key_aaus, CAST(0 AS smallint) AS pos_ref,
       CAST(NULL AS varchar) AS barcode, CAST(NULL AS varchar) AS etikett, CAST(@KeyFili AS integer) AS key_fili
  FROM dbo.aaus WITH (NOLOCK)
 WHERE aaus_mandant = @Mandant";

        private int _KeyFili;
        private DateTime _Preisdatum;

        public ObservableCollection<EpArtikel> HoleArtikelFuerLagerplatz(ServerParameter serverParameter, string lagerplatzBarcode)
        {
            // Filters on the outer aaus_lagerplatz column and prices for branch 0 as of today.
            return _Hole(serverParameter, _QuelleLagerplatz, "aaus_lagerplatz", lagerplatzBarcode, DateTime.Today, 0);
        }

        public EpArtikel HoleArtikelFuer(ServerParameter serverParameter, string barcode)
        {
            // Keeps only the first row in article-number order, or the default when nothing
            // matches.
            return _Hole(serverParameter, _QuelleAean, "q.barcode", barcode, DateTime.Today, 0).FirstOrDefault();
        }

        public List<EpArtikel> HoleArtikelFuerBarcode(ServerParameter serverParameter, string barcode)
        {
            return _Hole(serverParameter, _QuelleAean, "q.barcode", barcode, DateTime.Today, 0).ToList();
        }

        public List<EpArtikel> HoleArtikelFuerBarcode(ServerParameter serverParameter, string barcode, DateTime preisdatum, int keyFili)
        {
            return _Hole(serverParameter, _QuelleAean, "q.barcode", barcode, preisdatum, keyFili).ToList();
        }

        public EpArtikel HoleArtikelFuerEtikettenbarcode(ServerParameter serverParameter, string etikettenBarcode)
        {
            return _Hole(serverParameter, _QuelleEpza, "q.etikett", etikettenBarcode, DateTime.Today, 0).FirstOrDefault();
        }

        protected override Dictionary<string, object> _ErstelleParameterliste()
        {
            var parameter = base._ErstelleParameterliste();
            parameter["@KeyFili"] = _KeyFili;
            parameter["@Preisdatum"] = _Preisdatum;
            return parameter;
        }

        private ObservableCollection<EpArtikel> _Hole(ServerParameter serverParameter, string quelle, string feld, string wert, DateTime preisdatum, int keyFili)
        {
            _KeyFili = keyFili;
            // Only the day is kept; the query casts @Preisdatum to date as well.
            _Preisdatum = preisdatum.Date;
            // A null value becomes '', so the equality criterion still has a value.
            return _HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, feld, wert ?? string.Empty),
                _SqlArtikel.Replace(_PlatzhalterQuelle, quelle));
        }
    }
}
