using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Der Mandant als Absender: mans und mand mit der Anschrift (adre) aus mans_key_adre.</summary>
    public class BestellMandantMapper : DatenMapper<BestellMandant>, IBestellMandantMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = @"
SELECT *
  FROM dbo.mans WITH (NOLOCK)
  JOIN dbo.mand WITH (NOLOCK)
    ON mand_mandant = mans_mandant
  LEFT JOIN dbo.adre WITH (NOLOCK)
    ON adre_key_adre = mans_key_adre
 WHERE mans_mandant = @Mandant " + PlatzhalterWhere;
        }

        public override BestellMandant ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            return new BestellMandant
            {
                Mans = new DatenMapper<Mans>().ErzeugeUndAktualisiereDatenObjektAus((IDataReader)datensatz),
                Mand = new DatenMapper<Mand>().ErzeugeUndAktualisiereDatenObjektAus((IDataReader)datensatz),
                Adre = _ErmittleWert<int?>(datensatz, "adre_key_adre") == null ? null : new DatenMapper<Adre>().ErzeugeUndAktualisiereDatenObjektAus((IDataReader)datensatz)
            };
        }
    }
}
