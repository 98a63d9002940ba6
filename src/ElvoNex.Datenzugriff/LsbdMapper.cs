/*
 * Selects all lsbd columns for the caller's client; further filters go in at the WHERE
 * placeholder.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class LsbdMapper : DatenMapper<Lsbd>, ILsbdMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.lsbd WHERE lsbd_mandant = @Mandant " + PlatzhalterWhere;
        }
    }
}
