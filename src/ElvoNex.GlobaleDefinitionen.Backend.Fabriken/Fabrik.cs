using System;
using System.Linq;

namespace ElvoNex.GlobaleDefinitionen.Backend.Fabriken
{
    /// <summary>
    /// Erzeugt zu einer Schnittstelle ihre Implementation in ElvoNex: die Klasse, die wie die Schnittstelle ohne "I" heisst,
    /// sonst die einzige, die sie implementiert; jeweils ueber den parameterlosen Konstruktor. Generische Klassen werden mit den
    /// Typargumenten der Schnittstelle geschlossen (IStandardwerteLaden&lt;Standardwert&gt;: StandardwerteLaden&lt;Standardwert&gt;).
    /// </summary>
    public class Fabrik : IFabrik
    {
        public T Erzeuge<T>()
        {
            // Only Fabrik's own assembly is searched. Open generic types with T's number of type
            // arguments and no constrained parameters are first closed with T's type arguments.
            var kandidaten = typeof(Fabrik).Assembly.GetTypes()
                .Select(x => x.IsGenericTypeDefinition && typeof(T).IsGenericType && x.GetGenericArguments().Length == typeof(T).GetGenericArguments().Length
                    && x.GetGenericArguments().All(a => a.GetGenericParameterConstraints().Length == 0) ? x.MakeGenericType(typeof(T).GetGenericArguments()) : x)
                .Where(x => x.IsClass && !x.IsAbstract && typeof(T).IsAssignableFrom(x) && x.GetConstructor(Type.EmptyTypes) != null)
                .ToList();
            // The name test drops T's first character. Without a name match, two or more
            // candidates make SingleOrDefault throw before this message is reached.
            var klasse = kandidaten.FirstOrDefault(x => x.Name == typeof(T).Name.Substring(1)) ?? kandidaten.SingleOrDefault();
            if (klasse == null)
            {
                throw new InvalidOperationException("Keine eindeutige Implementation fuer " + typeof(T).FullName + " gefunden.");
            }
            return (T)Activator.CreateInstance(klasse);
        }
    }
}
