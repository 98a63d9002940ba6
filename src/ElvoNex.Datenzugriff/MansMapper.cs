/*
 * Selects all mans columns of the caller's client without read locks; further filters go in at the
 * WHERE placeholder.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Stammdaten des Mandanten des Aufrufs.</summary>
    public class MansMapper : DatenMapper<Mans>
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.mans WITH (NOLOCK) WHERE mans_mandant = @Mandant " + PlatzhalterWhere;
        }
    }
}
