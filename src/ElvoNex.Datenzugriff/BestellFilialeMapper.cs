/*
 * Builds BestellFiliale objects from each non-deleted branch of the Mandant, with its raw fili row
 * and its address when one exists.
 */
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die nicht geloeschten Filialen (fili) des Mandanten mit ihrer Anschrift (adre aus fili_key_adre).</summary>
    public class BestellFilialeMapper : DatenMapper<BestellFiliale>, IBestellFilialeMapper
    {
        private readonly DatenMapper<Fili> _FiliMapper = new DatenMapper<Fili>();
        private readonly DatenMapper<Adre> _AdreMapper = new DatenMapper<Adre>();

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // PlatzhalterWhere is joined after the fixed conditions, so extra filters land inside
            // the WHERE, ahead of ORDER BY fili_fili.
            _SqlSelectAlle = @"
SELECT fili.*, adre.*,
       fili_key_fili AS KeyFili
  FROM dbo.fili fili WITH (NOLOCK)
  LEFT JOIN dbo.adre adre WITH (NOLOCK)
    ON adre_key_adre = fili_key_adre
 WHERE fili_mandant = @Mandant
   AND fili_deldat IS NULL " + PlatzhalterWhere + @"
 ORDER BY fili_fili";
        }

        public override BestellFiliale ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            var filiale = base.ErzeugeDatenObjektAus(datensatz);
            filiale.Fili = _FiliMapper.ErzeugeDatenObjektAus(datensatz);
            // Without a matching adre row the LEFT JOIN leaves adre_key_adre null, so Adre stays
            // null rather than becoming an empty object.
            filiale.Adre = _ErmittleWert<int?>(datensatz, "adre_key_adre") == null ? null : _AdreMapper.ErzeugeDatenObjektAus(datensatz);
            return filiale;
        }
    }
}
