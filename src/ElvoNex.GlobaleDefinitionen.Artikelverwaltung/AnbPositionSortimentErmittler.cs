/*
 * Fills the two sortiment texts of ANB positions: each size becomes 'PosRef::Menge@@', the pieces
 * are joined in the order of Groessen, and SortimentsErmittler turns the joined text into the
 * sortiment string.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Das Sortiment einer ANB-Position: die Groessen und darunter ihre Mengen, bei einer Lieferavis auch deren Mengen.</summary>
    public class AnbPositionSortimentErmittler : IAnbPositionSortimentErmittler
    {
        private readonly ISortimentsErmittler _SortimentsErmittler = new SortimentsErmittler();

        /// <summary>
        /// Changes the positions in place and returns the same collection.
        /// </summary>
        public ObservableCollection<AnbPosition> TrageSortimenteEin(ObservableCollection<AnbPosition> liste)
        {
            foreach (var position in liste)
            {
                TrageSortimenteFuerEin(position);
            }
            return liste;
        }

        public void TrageSortimenteFuerEin(AnbPosition position)
        {
            position.SortimentGd = _SortimentsErmittler.ErstelleSortimentString(string.Concat(position.Groessen.Select(g => g.PosRef + "::" + g.Menge + "@@")));
            // Without a DesAdv the field is set to null rather than left unchanged, so an older
            // DesAdv sortiment does not survive a new run.
            position.SortimentDesAdv = position.HatDesAdv()
                ? _SortimentsErmittler.ErstelleSortimentString(string.Concat(position.Groessen.Select(g => g.PosRef + "::" + g.DesAdvMenge + "@@")))
                : null;
        }
    }
}
