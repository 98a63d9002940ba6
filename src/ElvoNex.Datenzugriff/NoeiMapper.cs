/*
 * Reads the NOS properties of the mandant, ordered by property.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die NOS-Eigenschaften (dbo.noei) des Mandanten.</summary>
    public class NoeiMapper : DatenMapper<Noei>, INoeiMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.noei WHERE noei_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY noei_eigenschaft";
        }
    }
}
