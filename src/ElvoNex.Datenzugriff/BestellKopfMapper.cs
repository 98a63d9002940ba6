/*
 * Returns order headers joined to their supplier, and keeps both the aliased summary fields and
 * the complete bkop row for each header.
 */
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Koepfe der Bestellbriefe: Auftrag (bkop) mit Lieferant (lief).</summary>
    public class BestellKopfMapper : DatenMapper<BestellKopf>, IBestellKopfMapper
    {
        private readonly DatenMapper<Bkop> _BkopMapper = new DatenMapper<Bkop>();

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // This is an inner join, so an order whose supplier is missing for the same Mandant
            // does not appear at all.
            _SqlSelectAlle = @"
SELECT bkop.*,
       bkop_bestnr      AS BestellNr,
       bkop_auftragsnr  AS AuftragsNr,
       bkop_bestellt    AS BestelltAm,
       bkop_key_lief    AS KeyLief,
       lief_lief        AS LiefLief,
       lief_kurz        AS LiefKurz,
       lief_vereinigung AS LieferantIstVereinigung
  FROM dbo.bkop bkop WITH (NOLOCK)
  JOIN dbo.lief WITH (NOLOCK)
    ON lief_mandant  = bkop_mandant
   AND lief_key_lief = bkop_key_lief
 WHERE bkop_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY bkop_bestnr";
        }

        public override BestellKopf ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            var kopf = base.ErzeugeDatenObjektAus(datensatz);
            // The full bkop row is read from the same record as the aliases.
            kopf.Bkop = _BkopMapper.ErzeugeDatenObjektAus(datensatz);
            return kopf;
        }
    }
}
