/*
 * Reads the label data of epza rows, filtered by branch, by article, or by article barcode
 * together with branch. All three calls run one statement and differ only in their filter
 * criteria. The price date is CURRENT_DATE inside the SQL and the branch comes from each epza row,
 * so the statement needs no date or branch parameter.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Etikettendaten der Zuordnungen (epza) mit Artikel (agru, aaus), Hersteller (lief), Farbe (farb), Groesse (grps)
    /// und dem heute gueltigen Verkaufspreis der Filiale (arvk: Filiale vor Filiale 0, juengstes arvk_ab, kleinste Preisgroesse ab der Groesse).
    /// Texte kommen nie als NULL, weil der Aktualisierer sie mit Uri.EscapeDataString kodiert.
    /// </summary>
    public class EpEtikettendatenMapper : DatenMapper<EpEtikettendaten>, IEpEtikettendatenMapper
    {
        private const string _SqlEtikettendaten = @"
SELECT epza_key_fili                          AS KeyFili,
       epza_key_agru                          AS KeyAgru,
       epza_key_aaus                          AS KeyAaus,
       epza_pos_ref                           AS PosRef,
       epza_barcode_artikel                   AS EpzaBarcodeArtikel,
       epza_barcode_etikett                   AS EpzaBarcodeEtikett,
       COALESCE(agru_anr, '')                 AS Artikelnummer,
       COALESCE(lief_kurz, '')                AS Hersteller,
       COALESCE(aaus_lianr, '')               AS Herstellerartikelnr,
       COALESCE(agru_limod, '')               AS Modell,
       COALESCE(farb_bez, aaus_farbe, '')     AS Farbe,
       COALESCE(agru_trademark, '')           AS Handelsmarke,
       COALESCE(grps_groesse, '')             AS Groesse,
       COALESCE(preis.arvk_vk_soll, 0)        AS VkSoll,
       COALESCE(preis.arvk_vk_redu, 0)        AS VkRedu,
       COALESCE(preis.arvk_mond, 0)           AS VkEmpf
  FROM dbo.epza WITH (NOLOCK)
  JOIN dbo.agru WITH (NOLOCK)
    ON agru_mandant  = @Mandant
   AND agru_key_agru = epza_key_agru
   AND agru_deldat IS NULL
  JOIN dbo.aaus WITH (NOLOCK)
    ON aaus_mandant  = agru_mandant
   AND aaus_key_agru = epza_key_agru
   AND aaus_key_aaus = epza_key_aaus
  LEFT JOIN dbo.lief WITH (NOLOCK)
    ON lief_mandant  = agru_mandant
   AND lief_key_lief = agru_key_lief
  LEFT JOIN dbo.farb WITH (NOLOCK)
    ON farb_mandant = agru_mandant
   AND farb_farbe   = aaus_farbe
  LEFT JOIN dbo.grps WITH (NOLOCK)
    ON grps_mandant = agru_mandant
   AND grps_gg      = agru_gg
   AND grps_pos_ref = epza_pos_ref
  LEFT JOIN LATERAL (SELECT arvk_vk_soll, arvk_vk_redu, arvk_mond
                       FROM dbo.arvk
                      WHERE arvk_mandant  = agru_mandant
                        AND arvk_key_agru = epza_key_agru
                        AND arvk_key_aaus = epza_key_aaus
                        AND arvk_pos_ref >= epza_pos_ref
                        AND arvk_key_fili IN (0, epza_key_fili)
                        AND arvk_ab <= CURRENT_DATE
                      ORDER BY arvk_key_fili DESC, arvk_ab DESC, arvk_pos_ref
                      LIMIT 1) preis ON TRUE
 WHERE 1 = 1 " + PlatzhalterWhere + @"
 ORDER BY epza_key_fili, epza_barcode_etikett";

        public IList<EpEtikettendaten> HoleEtikettendatenFuer(ServerParameter serverParameter, int keyFili)
        {
            // One equality criterion on epza_key_fili, so only labels of this branch are read.
            return _HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "epza_key_fili", keyFili), _SqlEtikettendaten);
        }

        public IList<EpEtikettendaten> HoleEtikettendatenFuerArtikel(ServerParameter serverParameter, int keyAgru)
        {
            // Returns the article's labels across every branch, still sorted branch first.
            return _HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "epza_key_agru", keyAgru), _SqlEtikettendaten);
        }

        public IList<EpEtikettendaten> HoleEtikettendatenFuerEanUndFiliale(ServerParameter serverParameter, string ean, int keyFili)
        {
            // Two Und criteria, so a row must match both the article barcode and the branch; the
            // same EAN at another branch is left out.
            return _HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "epza_barcode_artikel", ean),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "epza_key_fili", keyFili)
            }, _SqlEtikettendaten);
        }
    }
}
