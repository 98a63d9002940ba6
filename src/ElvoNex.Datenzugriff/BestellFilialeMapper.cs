using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Filialen als Absender: fili mit der Anschrift (adre) aus fili_key_adre.</summary>
    public class BestellFilialeMapper : DatenMapper<BestellFiliale>, IBestellFilialeMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = @"
SELECT *
  FROM dbo.fili WITH (NOLOCK)
  LEFT JOIN dbo.adre WITH (NOLOCK)
    ON adre_key_adre = fili_key_adre
 WHERE fili_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY fili_fili";
        }

        public override BestellFiliale ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            return new BestellFiliale
            {
                Fili = new DatenMapper<Fili>().ErzeugeUndAktualisiereDatenObjektAus((IDataReader)datensatz),
                Adre = _ErmittleWert<int?>(datensatz, "adre_key_adre") == null ? null : new DatenMapper<Adre>().ErzeugeUndAktualisiereDatenObjektAus((IDataReader)datensatz)
            };
        }
    }
}
