/*
 * Maps kabp till-receipt positions to InbPosition by replacing the select-all statement with one
 * over dbo.kabp, sorted by branch, till, kast, receipt number and position.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Kassenbonpositionen (kabp) als Positionen der Importnachbearbeitung.</summary>
    public class InbPositionMapper : DatenMapper<InbPosition>, IInbPositionMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.kabp WHERE 1 = 1 " + PlatzhalterWhere + " ORDER BY kabp_key_fili, kabp_kasse, kabp_key_kast, kabp_bonnr, kabp_bonpos";
        }
    }
}
