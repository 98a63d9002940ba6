/*
 * Loads rows of dbo.kare through the base mapper's filter placeholder, ordered by branch, till,
 * kast, bon number and bon position.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Reduzierungen der Kassenbonpositionen (kare).</summary>
    public class KareMapper : DatenMapper<Kare>, IKareMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.kare WHERE 1 = 1 " + PlatzhalterWhere + " ORDER BY kare_key_fili, kare_kasse, kare_key_kast, kare_bonnr, kare_bonpos";
        }
    }
}
