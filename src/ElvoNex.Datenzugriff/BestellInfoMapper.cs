/*
 * Read-only query for open orders (bkop_statuswe 0) that returns the order number, the order
 * reference and one effective unified-delivery-date flag per row.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die offenen Auftraege (bkop_statuswe = 0) unter den Bestellnummern, mit lein_einheitlicher_liefertermin ihres Lieferanten,
    /// sonst der Vorgabe fuer alle Lieferanten (lein_key_lief 0). Nur lesend.
    /// </summary>
    public class BestellInfoMapper : DatenMapper<BestellInfo>, IBestellInfoMapper
    {
        public IList<BestellInfo> HoleInfosFuerOffenenBestellungen(ServerParameter serverParameter, List<int> bestellnummern)
        {
            // Builds a single Und / SelectIn filter on bkop_bestnr and lets the inherited
            // HoleAlleFuerFilter run _SqlSelectAlle with it.
            return HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.SelectIn, "bkop_bestnr", bestellnummern));
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // The flag falls back in three steps. For supplier 12 with no lein row and a default
            // row (key 0) set to true, the result is true. With neither row, the result is false.
            _SqlSelectAlle = @"
SELECT bkop_bestnr, bkop_auftragsnr,
       COALESCE(lein.lein_einheitlicher_liefertermin, alle.lein_einheitlicher_liefertermin, false) AS lein_einheitlicher_liefertermin
  FROM dbo.bkop WITH (NOLOCK)
  LEFT JOIN dbo.lein lein WITH (NOLOCK) ON lein.lein_key_lief = bkop_key_lief
  LEFT JOIN dbo.lein alle WITH (NOLOCK) ON alle.lein_key_lief = 0
 WHERE bkop_mandant = @Mandant
   AND bkop_statuswe = 0 " + PlatzhalterWhere + @"
 ORDER BY bkop_bestnr";
        }
    }
}
