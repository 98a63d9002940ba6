/*
 * Fills a list of BestellSortimente for one BestellArtikel, steered by BestellParameter.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IBestellArtikelGroessenAuffueller
    {
        void SortimenteAuffuellen(BestellArtikel artikel, List<BestellSortimente> liste,
            BestellParameter parameter);
    }
}
