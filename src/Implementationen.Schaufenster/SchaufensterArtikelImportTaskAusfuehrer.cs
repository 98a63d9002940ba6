/*
 * Runs the Schaufenster article import as a task. The parameterless constructor wires in a
 * SchaufensterArtikelImportierer. FuehreAus hands only the server parameters to the importer and
 * logs any non-empty returned text as an error under the user id.
 */
using ElvoNex;
using GlobaleDefinitionen;

namespace Implementationen.Schaufenster
{
    /// <summary>Der Task ARTMAN_SCHAUFENSTER_IMPORT: holt die Schaufensterartikel des Webshops (SchaufensterArtikelImportierer).</summary>
    public class SchaufensterArtikelImportTaskAusfuehrer : ITaskAusfuehrer
    {
        private readonly ISchaufensterArtikelImportierer _Importierer;

        public SchaufensterArtikelImportTaskAusfuehrer() : this(new SchaufensterArtikelImportierer())
        {
        }

        public SchaufensterArtikelImportTaskAusfuehrer(ISchaufensterArtikelImportierer importierer)
        {
            _Importierer = importierer;
        }

        public bool ExportErfolgreich { get; private set; }

        public void FuehreAus(Task task, ServerParameter parameter)
        {
            var fehler = _Importierer.Importiere(parameter);
            // Null or empty error text counts as success, and the value stays until the next
            // FuehreAus.
            ExportErfolgreich = string.IsNullOrEmpty(fehler);
            if (!ExportErfolgreich)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Fehler, fehler, parameter.UserId, nameof(SchaufensterArtikelImportTaskAusfuehrer));
            }
        }
    }
}
