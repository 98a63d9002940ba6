using ElvoNex.GlobaleDefinitionen.Kundenbestellung;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Der Mapper der Kassenbonpositionen einer Kundenretoure (kabp) auf einer unverschluesselten Datenbank.</summary>
    public class RvwKassenbonPositionMapper : DatenMapper<RvwKassenbonPosition>, IRvwKassenbonPositionMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            // This reads the same table as KabpMapper but has no ORDER BY, so the row order is not
            // fixed.
            _SqlSelectAlle = "SELECT * FROM dbo.kabp WHERE 1 = 1 " + PlatzhalterWhere;
        }
    }
}
