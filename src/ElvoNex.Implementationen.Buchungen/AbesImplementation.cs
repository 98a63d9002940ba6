/*
 * Service over the stock table abes, built on the generic implementation base with an abes mapper.
 * Stock totals per article come straight from the mapper. The size range, by contrast, is computed
 * here from the rows the base filter query returns for one article and variant.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Bestaende (abes) je Filiale, Artikel, Ausfuehrung und Groesse.</summary>
    public class AbesImplementation : ImplementationenBasis<Abes, IAbesMapper>, IAbesService
    {
        public AbesImplementation() : base(new AbesMapper())
        {
        }

        public AbesImplementation(IAbesMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public Abes ErmittleBestandssummenFuer(ServerParameter parameter, int keyAgru)
        {
            return Mapper.ErmittleBestandssummenFuer(parameter, keyAgru);
        }

        /// <summary>Kleinste und groesste Groesse (abes_pos_ref) der Ausfuehrung, die Bestand hat; ohne Bestand beide null.</summary>
        public ElvoNex.GlobaleDefinitionen.Artikelverwaltung.MinMaxIndex ErmittleMinMaxIndex(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            // The filter names no branch, so rows of every branch the query returns are combined
            // into one range.
            var filter = new List<Filterkriterium>
            {
                new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.Gleich, Tabellenfeld = "abes_key_agru", Wert = keyAgru },
                new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.Gleich, Tabellenfeld = "abes_key_aaus", Wert = keyAaus }
            };
            // A null result counts as empty, and only rows with nonzero stock count, so negative
            // stock also marks a size. Example: pos 2 with stock 0, pos 4 with stock 3 and pos 7
            // with stock -1 give MinIndex 4 and MaxIndex 7.
            var mitBestand = (HoleAlleFuerFilter(parameter, filter) ?? new ObservableCollection<Abes>()).Where(x => x.abes_m_bestand != 0).ToList();
            return new ElvoNex.GlobaleDefinitionen.Artikelverwaltung.MinMaxIndex
            {
                MinIndex = mitBestand.Any() ? mitBestand.Min(x => x.abes_pos_ref) : (byte?)null,
                MaxIndex = mitBestand.Any() ? mitBestand.Max(x => x.abes_pos_ref) : (byte?)null
            };
        }
    }
}
