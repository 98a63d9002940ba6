/*
 * Reads and writes the default values (stand) of one client. The select takes every row of
 * @Mandant plus the generated filter placeholder. Saving upserts each value by client, control,
 * editor and name.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Standardwerte (stand) des Mandanten; ein Wert je Maske, Benutzer und Eigenschaft.</summary>
    public class StandardwertMapper : DatenMapper<Standardwert>
    {
        public override FehlerObjekt SpeichereListe(ServerParameter serverParameter, IList<Standardwert> liste)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            // A null list saves nothing and still returns an empty FehlerObjekt. Each element is
            // sent as its own command.
            foreach (var standardwert in liste ?? new List<Standardwert>())
            {
                var parameter = _ErstelleParameterliste();
                parameter["@Control"] = standardwert.stand_control;
                parameter["@Editor"] = standardwert.stand_editor;
                parameter["@Bez"] = standardwert.stand_bez;
                parameter["@Wert"] = standardwert.stand_wert;
                // On an existing key only stand_wert is replaced. @Mandant is not set in this
                // method, so it has to be in the list from _ErstelleParameterliste.
                DbZugriff.FuehreBefehlAus(@"
INSERT INTO dbo.stand (stand_mandant, stand_control, stand_editor, stand_bez, stand_wert) VALUES (@Mandant, @Control, @Editor, @Bez, @Wert)
ON CONFLICT (stand_mandant, stand_control, stand_editor, stand_bez) DO UPDATE SET stand_wert = EXCLUDED.stand_wert", parameter);
            }
            return new FehlerObjekt();
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.stand WHERE stand_mandant = @Mandant " + PlatzhalterWhere;
        }
    }
}
