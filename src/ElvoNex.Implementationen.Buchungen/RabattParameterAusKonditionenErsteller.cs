/*
 * Packs an article's conditions into discount parameters without extra discounts, ready for the
 * discount calculation.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Die Rabattparameter (Lieferant und Konditionskette ohne Zusatzrabatte) aus den Konditionen eines Artikels.</summary>
    public class RabattParameterAusKonditionenErsteller : IRabattParameterAusKonditionenErsteller
    {
        public ErweiterteRabattParameter ErstelleParameterFuerAvwAus(IList<Akek> konditionen)
        {
            // A null list becomes an empty one. The supplier key comes from the first condition
            // only, or is the default when there is none.
            var liste = (konditionen ?? new List<Akek>()).ToList();
            return new ErweiterteRabattParameter
            {
                KeyLief = liste.Select(x => x.akek_key_lief).FirstOrDefault(),
                AkekListe = liste
            };
        }
    }
}
