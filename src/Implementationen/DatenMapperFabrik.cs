using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Implementationen
{
    /// <summary>
    /// Erzeugt den Mapper zu einer Mapper-Schnittstelle: die einzige nicht abstrakte Klasse der Assembly, die sie
    /// implementiert und einen parameterlosen Konstruktor hat. (Aufrufer in Implementationen und mit using Implementationen.)
    /// </summary>
    public static class DatenMapperFabrik
    {
        private static readonly ConcurrentDictionary<Type, Type> _Klassen = new ConcurrentDictionary<Type, Type>();

        public static T Erzeuge<T>() where T : class
        {
            var klasse = _Klassen.GetOrAdd(typeof(T), schnittstelle =>
            {
                var kandidaten = typeof(DatenMapperFabrik).Assembly.GetTypes()
                    .Where(x => x.IsClass && !x.IsAbstract && !x.IsGenericTypeDefinition && schnittstelle.IsAssignableFrom(x) && x.GetConstructor(Type.EmptyTypes) != null)
                    .ToList();
                if (kandidaten.Count != 1)
                {
                    throw new NotSupportedException(schnittstelle + ": " + kandidaten.Count + " Mapper gefunden.");
                }
                return kandidaten[0];
            });
            return (T)Activator.CreateInstance(klasse);
        }
    }
}
