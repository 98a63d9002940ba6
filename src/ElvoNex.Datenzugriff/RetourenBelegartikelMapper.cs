/*
 * Defines the select behind RetourenBelegartikel: one row per dbo.rvwp position of the mandant,
 * with supplier data, branch number, the article's current VAT rate and the name of the last
 * editor. Every column is given an alias, and rows are sorted by rvwp_key_rvwp.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Retourenpositionen (rvwp) mit Lieferant (lief), Filiale (fili), Mehrwertsteuersatz des Artikels und letztem Bearbeiter (benu).</summary>
    public class RetourenBelegartikelMapper : DatenMapper<RetourenBelegartikel>, IRetourenBelegartikelMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            // The inner JOIN on lief drops positions without a matching supplier. fili, agru and
            // benu are LEFT JOINs, so their columns can be NULL, and ISNULL turns a missing
            // position number into 0. MwstProzent takes the mwst row of the article's
            // agru_key_mwkz with the latest mwst_ab not after now. For example, with rates valid
            // from day 10 and day 30 and today being day 20, the day-10 rate is used. Without an
            // agru row or any rate already valid, COALESCE gives 0.
            _SqlSelectAlle = @"
SELECT rvwp_key_rvwp                    AS KeyRvwp,
       rvwp_key_agru                    AS KeyAgru,
       rvwp_key_lief                    AS KeyLief,
       lief_lief                        AS LieferantenNr,
       lief_kurz                        AS LiefKurz,
       lief_ist_vereinigung             AS LieferantIstVereinigung,
       lief_ansart_retoure              AS LiefAnsartRetoure,
       rvwp_key_fili                    AS KeyFili,
       fili_fili                        AS FilialNr,
       rvwp_retourennummer              AS Retourennummer,
       ISNULL(rvwp_posnr, 0)            AS RetourenPosNr,
       rvwp_status_lieferant            AS StatusLieferant,
       rvwp_menge                       AS Menge,
       rvwp_ek_brutto                   AS EkBrutto,
       COALESCE((SELECT mwst_proz
                   FROM dbo.mwst
                  WHERE mwst_key_mwkz = agru_key_mwkz
                    AND mwst_ab      <= CURRENT_TIMESTAMP
                  ORDER BY mwst_ab DESC
                  LIMIT 1), 0)          AS MwstProzent,
       rvwp_kosten_mwst_proz            AS KostenMwstProzent,
       rvwp_versandkosten               AS Versandkosten,
       rvwp_versandkosten_mwst_proz     AS VersandkostenMwstProzent,
       rvwp_reparatur                   AS Reparatur,
       rvwp_sonstiges1                  AS Sonstiges1,
       rvwp_sonstiges2                  AS Sonstiges2,
       rvwp_bemerkung                   AS Bemerkung,
       rvwp_lieferscheinnummer          AS Lieferscheinnummer,
       rvwp_we_datum                    AS Wareneingang,
       rvwp_editdat                     AS LetzteAenderung,
       benu_name                        AS LetzterBearbeiter
  FROM dbo.rvwp WITH (NOLOCK)
  JOIN dbo.lief WITH (NOLOCK)
    ON lief_mandant  = rvwp_mandant
   AND lief_key_lief = rvwp_key_lief
  LEFT JOIN dbo.fili WITH (NOLOCK)
    ON fili_mandant  = rvwp_mandant
   AND fili_key_fili = rvwp_key_fili
  LEFT JOIN dbo.agru WITH (NOLOCK)
    ON agru_mandant  = rvwp_mandant
   AND agru_key_agru = rvwp_key_agru
  LEFT JOIN dbo.benu WITH (NOLOCK)
    ON benu_userid   = rvwp_editor
 WHERE rvwp_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY rvwp_key_rvwp";
        }
    }
}
