namespace ElvoNex.Tools.CsvExport
{
    /// <summary>Packt Exportdateien; die Schreiber halten ihn fuer die abgeleiteten Klassen.</summary>
    public interface IDateiZipper
    {
    }
}
