using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoNex.Tools.CsvExport
{
    /// <summary>Wandelt Zeilen einer CSV-Datei (TZeile) in Abbildungen (T); die abgeleitete Klasse wandelt eine Zeile.</summary>
    public abstract class CsvWandlerBasis<TZeile, T> : ICsvWandler<TZeile, T>
    {
        public T Wandle(TZeile zeile)
        {
            return _Wandle(zeile);
        }

        public List<T> Wandle(ObservableCollection<TZeile> liste)
        {
            // Maps in list order into a new list. An ObservableCollection argument picks this
            // overload.
            return liste.Select(_Wandle).ToList();
        }

        public IList<T> Wandle(IEnumerable<TZeile> liste)
        {
            return liste.Select(_Wandle).ToList();
        }

        protected abstract T _Wandle(TZeile zeile);

        /// <summary>Die ganze Zahl im Text; leer oder keine Zahl: null.</summary>
        protected int? _ErmittleIntAus(string wert)
        {
            int zahl;
            // Surrounding spaces and a sign are accepted. "12a" or a value out of int range gives
            // null.
            return int.TryParse(wert, out zahl) ? zahl : (int?)null;
        }
    }
}
