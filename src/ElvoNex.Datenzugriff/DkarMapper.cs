/*
 * Builds the select for the mandant's dkar rows, ordered by dkar_key_dkar, with PlatzhalterWhere
 * spliced in after the mandant condition.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Tabelle dkar des Mandanten.</summary>
    public class DkarMapper : DatenMapper<Dkar>, IDkarMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.dkar WHERE dkar_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY dkar_key_dkar";
        }
    }
}
