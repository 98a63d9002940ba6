/*
 * Selects all lsbk columns for the caller's client; further filters go in at the WHERE
 * placeholder.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class LsbkMapper : DatenMapper<Lsbk>, ILsbkMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.lsbk WHERE lsbk_mandant = @Mandant " + PlatzhalterWhere;
        }
    }
}
