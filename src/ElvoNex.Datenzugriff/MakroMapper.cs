/*
 * Selects all makro columns for the caller's client; further filters go in at the WHERE
 * placeholder.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die gespeicherten Einstellungswerte (dbo.makro) des Mandanten.</summary>
    public class MakroMapper : DatenMapper<Makro>, IMakroMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.makro WHERE makro_mandant = @Mandant " + PlatzhalterWhere;
        }
    }
}
