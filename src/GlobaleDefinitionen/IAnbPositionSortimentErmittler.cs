using System.Collections.ObjectModel;

namespace GlobaleDefinitionen
{
    /// <summary>Traegt in ANB-Positionen ihr Sortiment (Groessen, Mengen, offene Mengen) als Text ein.</summary>
    public interface IAnbPositionSortimentErmittler
    {
        ObservableCollection<AnbPosition> TrageSortimenteEin(ObservableCollection<AnbPosition> liste);
        void TrageSortimenteFuerEin(AnbPosition position);
    }
}
