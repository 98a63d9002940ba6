/*
 * Loads the sending Mandant for letters. The mand row is joined to its master data (mans) and
 * address (adre), and each part is mapped into one BestellMandant object.
 */
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Der Mandant als Absender der Briefe: mand mit seinen Stammdaten (mans) und seiner Anschrift (adre aus mans_key_adre).</summary>
    public class BestellMandantMapper : DatenMapper<BestellMandant>, IBestellMandantMapper
    {
        private readonly DatenMapper<Mand> _MandMapper = new DatenMapper<Mand>();
        private readonly DatenMapper<Mans> _MansMapper = new DatenMapper<Mans>();
        private readonly DatenMapper<Adre> _AdreMapper = new DatenMapper<Adre>();

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // The query has no ORDER BY and filters only on mand_mandant = @Mandant, so it returns
            // the rows of that single Mandant.
            _SqlSelectAlle = @"
SELECT mand.*, mans.*, adre.*,
       mand_mandant AS KeyMand
  FROM dbo.mand mand WITH (NOLOCK)
  LEFT JOIN dbo.mans mans WITH (NOLOCK)
    ON mans_mandant = mand_mandant
  LEFT JOIN dbo.adre adre WITH (NOLOCK)
    ON adre_key_adre = mans_key_adre
 WHERE mand_mandant = @Mandant " + PlatzhalterWhere;
        }

        public override BestellMandant ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            var mandant = base.ErzeugeDatenObjektAus(datensatz);
            mandant.Mand = _MandMapper.ErzeugeDatenObjektAus(datensatz);
            // Mans is built even when the LEFT JOIN found no mans row. Only Adre is guarded by its
            // key.
            mandant.Mans = _MansMapper.ErzeugeDatenObjektAus(datensatz);
            // A null adre_key_adre means no address was joined, so Adre stays null.
            mandant.Adre = _ErmittleWert<int?>(datensatz, "adre_key_adre") == null ? null : _AdreMapper.ErzeugeDatenObjektAus(datensatz);
            return mandant;
        }
    }
}
