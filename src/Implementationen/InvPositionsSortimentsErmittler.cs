/*
 * Reformats each position's encoded size assortment into aligned text rows, editing the positions
 * in place and returning the same collection. The input lists entries separated by "@@", each as
 * size "::" quantity, optionally followed by ";;" and an open quantity. Every value is
 * right-aligned to seven characters, giving a two-row Sortiment and a three-row RibbonSortiment.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class InvPositionsSortimentsErmittler<T1> : IInvPositionsSortimentsErmittler<T1> where T1 : IInvPositionsBasis
    {
        private string _Groessen;
        private string _Mengen;
        private string _OffneMengen;

        public ObservableCollection<T1> TrageSortimenteEin(ObservableCollection<T1> liste)
        {
           // A null list gives null; otherwise the same instance is returned.
           if (liste != null) { return _TrageSortimenteEin(liste); }
           return null;
        }

        private ObservableCollection<T1> _TrageSortimenteEin(ObservableCollection<T1> liste)
        {
            // A null Sortiment passes this filter, then parses to empty rows, so it becomes
            // "\r\n".
            foreach (var position in liste.Where(x => x.Sortiment != string.Empty))
            {
                _Groessen = string.Empty;
                _Mengen = string.Empty;
                _OffneMengen = string.Empty;
                // The three accumulators are cleared just before parsing so no text carries over
                // from the previous position.
                _ErmittleSortiment(position.Sortiment);    
                position.Sortiment = string.Format("{0}\r\n{1}", _Groessen, _Mengen);
                position.RibbonSortiment = string.Format("{0}\r\n{1}\r\n{2}", _Groessen, _Mengen, _OffneMengen);
            }
            return liste;
        }

        private void _ErmittleSortiment(string sortiment)
        {
            if(string.IsNullOrWhiteSpace(sortiment)){ return; }

            // Example: "38::2;;1@@40::3" yields sizes "     38     40", quantities "      2
            // 3" and open quantities "      1" followed by seven spaces.
            var sortimentElement = sortiment.Split(new []{"@@"}, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var element in sortimentElement)
            {
                // An entry without "::" has no second part and makes teile[1] throw
                // IndexOutOfRangeException.
                var teile = element.Split(new[] { "::" }, System.StringSplitOptions.None);
                var mengen = teile[1].Split(new[] { ";;" }, System.StringSplitOptions.None);
                // PadLeft never truncates, so values longer than seven characters push the columns
                // out of line.
                _Groessen += teile[0].PadLeft(7);
                _Mengen += mengen[0].PadLeft(7);
                if (mengen.Length > 1)
                {
                    _OffneMengen += mengen[1].PadLeft(7);
                }
                else
                {
                    // A blank seven-character cell keeps open quantities aligned under their sizes
                    // when an entry has none.
                    _OffneMengen += " ".PadLeft(7);
                }
            }
        }
    }
}
