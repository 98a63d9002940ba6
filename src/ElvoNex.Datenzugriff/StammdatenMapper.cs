namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Mapper der Stammdaten, die der Standardbridge-Import anlegt und ergaenzt (absa, farb, kond, lief, ...): gelesen werden
    /// die Zeilen des Mandanten; Speichern schreibt jede Zeile der Liste mit ihrem Schluessel um oder fuegt sie ein, auch eine
    /// unveraenderte (der Import legt neue Zeilen teils als unveraendert an und ergaenzt gelesene, ohne ihren Status zu setzen).
    /// </summary>
    public class StammdatenMapper<T> : FachschluesselDatenMapper<T> where T : class, new()
    {
        public StammdatenMapper(params string[] schluesselspalten) : base(true, schluesselspalten)
        {
            SpeichereUnveraenderte = true;
        }
    }
}
