/*
 * Reads column settings from aein, optionally filtered, ordered by aein_reihenfolge.
 */
using GlobaleDefinitionen.Einstellungenverwaltung;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Spalteneinstellungen (aein), nach aein_reihenfolge.</summary>
    public class AeinMapper : DatenMapper<Aein>, IAeinMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            // WHERE 1 = 1 gives placeholder conditions something to attach to, even when there are
            // none.
            _SqlSelectAlle = "SELECT * FROM dbo.aein WITH (NOLOCK) WHERE 1 = 1 " + PlatzhalterWhere + " ORDER BY aein_reihenfolge";
        }
    }
}
