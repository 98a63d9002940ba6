/*
 * Calculator variant that lists the BkorWerte evaluations it needs and writes their results, with
 * option texts keyed by number, into Artikeldaten.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelKennzahlenBerechnerBkor : IArtikelKennzahlenBerechner
    {
        void SetzeWerteIn(Artikeldaten artikel, IList<KennzahlenWerteBkor> werte, Dictionary<short, string> optionen);

        IList<BkorWerte> ErmittleBenoetigteAuswertungen();
    }
}
