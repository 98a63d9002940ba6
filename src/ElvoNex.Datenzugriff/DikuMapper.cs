/*
 * Limits the generic select on diku to the current Mandant and sorts by key; filter conditions go
 * in before the ORDER BY.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Kundenzuordnungen offener Dispos (diku) des Mandanten.</summary>
    public class DikuMapper : DatenMapper<Diku>, IDikuMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.diku WITH (NOLOCK) WHERE diku_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY diku_key_diku";
        }
    }
}
