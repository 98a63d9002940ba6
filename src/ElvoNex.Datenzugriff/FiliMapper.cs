/*
 * Builds the select for the mandant's branches, ordered by fili_fili, with PlatzhalterWhere
 * spliced in after the mandant condition.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Filialen (dbo.fili) des Mandanten.</summary>
    public class FiliMapper : DatenMapper<Fili>, IFiliMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.fili WHERE fili_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY fili_fili";
        }
    }
}
