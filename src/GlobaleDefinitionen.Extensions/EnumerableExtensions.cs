using System;
using System.Collections.Generic;

namespace GlobaleDefinitionen.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs aktion in list order. An exception stops the loop, and earlier elements stay
        /// handled.
        /// </summary>
        public static void Each<T>(this IEnumerable<T> liste, Action<T> aktion)
        {
            foreach (var element in liste)
            {
                aktion(element);
            }
        }

        /// <summary>true, wenn die Liste da ist und mindestens ein Element hat.</summary>
        public static bool HatElemente<T>(this IEnumerable<T> liste)
        {
            if (liste == null)
            {
                return false;
            }
            // Reads at most one element and disposes the enumerator, so lazy or endless sequences
            // work here.
            using (var e = liste.GetEnumerator())
            {
                return e.MoveNext();
            }
        }

        /// <summary>true, wenn beide Listen dieselben Elemente haben (Reihenfolge egal).</summary>
        public static bool IstGleich<T>(this IEnumerable<T> liste, IEnumerable<T> andere)
        {
            // Duplicates don't count: {1,1,2} equals {2,1}. A null liste or andere throws.
            return new HashSet<T>(liste).SetEquals(andere);
        }

        /// <summary>true, wenn ein Element die Bedingung erfuellt.</summary>
        public static bool Contains<T>(this IEnumerable<T> liste, Func<T, bool> bedingung)
        {
            // A null list counts as empty and gives false.
            foreach (var element in liste ?? new T[0])
            {
                if (bedingung(element))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Je Schluessel das erste Element, in der Reihenfolge der Liste.</summary>
        public static IEnumerable<T> DistinctBy<T, TSchluessel>(this IEnumerable<T> liste, Func<T, TSchluessel> schluessel)
        {
            var gesehen = new HashSet<TSchluessel>();
            foreach (var element in liste)
            {
                // Add returns false for a key already seen, so later duplicates are dropped. Runs
                // lazily, only when enumerated.
                if (gesehen.Add(schluessel(element)))
                {
                    yield return element;
                }
            }
        }

        /// <summary>Haengt elemente an liste an (wie List&lt;T&gt;.AddRange, fuer jede Sammlung, etwa eine ObservableCollection).</summary>
        public static void AddRange<T>(this ICollection<T> liste, IEnumerable<T> elemente)
        {
            foreach (var element in elemente)
            {
                liste.Add(element);
            }
        }
    }
}
