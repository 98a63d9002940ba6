namespace Implementationen
{
    /// <summary>Macht aus einem Sortiment "Groesse::Menge@@…" die zwei Zeilen Groessen und Mengen.</summary>
    public interface ISortimentsErmittler
    {
        string ErstelleSortimentString(string sortiment);
    }
}
