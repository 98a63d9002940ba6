using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Implementationen
{
    /// <summary>
    /// Erzeugt den Mapper zu einer Mapper-Schnittstelle: unter den nicht abstrakten Klassen der Assembly, die sie implementieren
    /// und einen parameterlosen Konstruktor haben, die gleichnamige ohne das fuehrende I (IAausMapper: AausMapper), sonst die
    /// einzige. (Aufrufer in Implementationen und mit using Implementationen.)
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
                var name = schnittstelle.IsInterface && schnittstelle.Name.StartsWith("I") ? schnittstelle.Name.Substring(1) : schnittstelle.Name;
                var klasse = kandidaten.FirstOrDefault(x => x.Name == name) ?? (kandidaten.Count == 1 ? kandidaten[0] : null);
                if (klasse == null)
                {
                    throw new NotSupportedException(schnittstelle + ": " + kandidaten.Count + " Mapper gefunden.");
                }
                return klasse;
            });
            return (T)Activator.CreateInstance(klasse);
        }

        /// <summary>Wie Erzeuge&lt;T&gt;() in der Gestalt des Mapper-Erzeugers der ImplementationenBasis.</summary>
        public static T Erzeuge<T>(GlobaleDefinitionen.ServerParameter serverParameter, ElvoNex.Datenzugriff.IDbZugriff dbZugriff) where T : class
        {
            return Erzeuge<T>();
        }
    }
}
