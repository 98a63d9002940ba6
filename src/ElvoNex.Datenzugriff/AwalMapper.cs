using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Auswahlen der Kassen (awal) des Mandanten.</summary>
    public class AwalMapper : DatenMapper<Awal>, IAwalMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.awal WHERE awal_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY awal_bonnr, awal_bonpos";
        }
    }
}
