using System;

namespace Implementationen
{
    /// <summary>
    /// Ein Sortiment besteht aus Elementen "Groesse::Menge", jedes mit "@@" abgeschlossen. Daraus werden zwei Zeilen,
    /// getrennt durch "\r\n": die Groessen und darunter die Mengen, jede auf 7 Zeichen rechtsbuendig.
    /// </summary>
    public class SortimentsErmittler : ISortimentsErmittler
    {
        public string ErstelleSortimentString(string sortiment)
        {
            var groessen = string.Empty;
            var mengen = string.Empty;
            foreach (var element in (sortiment ?? string.Empty).Split(new[] { "@@" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var teile = element.Split(new[] { "::" }, StringSplitOptions.None);
                groessen += teile[0].PadLeft(7);
                mengen += (teile.Length > 1 ? teile[1] : string.Empty).PadLeft(7);
            }
            return groessen + "\r\n" + mengen;
        }
    }
}
