/*
 * Builds the select for the mandant's dlie rows, ordered by dlie_key_dlie, with PlatzhalterWhere
 * spliced in after the mandant condition.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Tabelle dlie des Mandanten.</summary>
    public class DlieMapper : DatenMapper<Dlie>, IDlieMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.dlie WHERE dlie_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY dlie_key_dlie";
        }
    }
}
