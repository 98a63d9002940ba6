/*
 * Defines the default select of dbo.rvwb for the mandant, with the filter placeholder before the
 * sort by rvwb_key_rvwb.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die gespeicherten Retourenbelege (dbo.rvwb) des Mandanten.</summary>
    public class RvwbMapper : DatenMapper<Rvwb>, IRvwbMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.rvwb WHERE rvwb_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY rvwb_key_rvwb";
        }
    }
}
