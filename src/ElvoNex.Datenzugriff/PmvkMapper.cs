/*
 * Reads the mandant's pmvk rows, ordered by their key.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Tabelle dbo.pmvk des Mandanten.</summary>
    public class PmvkMapper : DatenMapper<Pmvk>, IPmvkMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.pmvk WHERE pmvk_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY pmvk_key_pmvk";
        }
    }
}
