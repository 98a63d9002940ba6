/*
 * Combines three services into one price view of an article variant. Loading delegates to the
 * price-position service, saving writes each position's EK and VK through their own services, and
 * the future-date query merges the start dates of both. InitialisiereImplementation is how all
 * three receive the same database access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Preise eines Artikels: EK (arek) und VK (arvk) jeder PreisPosition, je nach ihrem Status.</summary>
    public class ArtikelpreiseImplementation : IArtikelpreiseService
    {
        private readonly IArekService _ArekService;
        private readonly IArvkService _ArvkService;
        private readonly IPreisPositionService _PreisPositionService;

        public ArtikelpreiseImplementation()
            : this(new ArekImplementation(), new ArvkImplementation(), new PreisPositionImplementation())
        {
        }

        public ArtikelpreiseImplementation(IArekService arekService, IArvkService arvkService, IPreisPositionService preisPositionService)
        {
            _ArekService = arekService;
            _ArvkService = arvkService;
            _PreisPositionService = preisPositionService;
        }

        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            _ArekService.InitialisiereImplementation(dbZugriff);
            _ArvkService.InitialisiereImplementation(dbZugriff);
            _PreisPositionService.InitialisiereImplementation(dbZugriff);
        }

        /// <summary>Die heute gueltigen Preise (EK und VK je Filiale und Groesse) der Ausfuehrung.</summary>
        public Artikelpreise LadeArtikelpreise(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            return new Artikelpreise { Preise = _PreisPositionService.HoleArtikelpreiseFuer(parameter, keyAgru, keyAaus) };
        }

        public FehlerObjekt Speichere(ServerParameter parameter, Artikelpreise artikelpreise)
        {
            var fehler = new FehlerObjekt();
            // A null artikelpreise or a null Preise saves nothing and returns an empty
            // FehlerObjekt.
            foreach (PreisPosition position in (artikelpreise == null ? null : artikelpreise.Preise) ?? Enumerable.Empty<PreisPosition>())
            {
                // EK and VK are saved independently and a missing part is skipped; errors are
                // collected, so later positions are still saved.
                if (position.Ek != null)
                {
                    fehler.AddRange(_ArekService.Speichere(parameter, position.Ek));
                }
                if (position.Vk != null)
                {
                    fehler.AddRange(_ArvkService.Speichere(parameter, position.Vk));
                }
            }
            return fehler;
        }

        /// <summary>Die Tage nach heute, ab denen ein EK oder VK der Ausfuehrung gilt, aufsteigend.</summary>
        public IList<DateTime> HoleAlleDatumswerteVonZukuenftigenPreisen(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            // A null result counts as no prices.
            var vks = _ArvkService.HoleAlleFuerFilter(parameter, _Filter("arvk", keyAgru, keyAaus)) ?? new System.Collections.ObjectModel.ObservableCollection<Arvk>();
            var eks = _ArekService.HoleAlleFuerFilter(parameter, _Filter("arek", keyAgru, keyAaus)) ?? new System.Collections.ObjectModel.ObservableCollection<Arek>();
            // Distinct merges a day on which both an EK and a VK start; e.g. a VK from tomorrow
            // and one from next week, plus an EK from tomorrow, yield two dates.
            return vks.Select(x => x.arvk_ab).Concat(eks.Select(x => x.arek_ab)).Distinct().OrderBy(x => x).ToList();
        }

        private static List<Filterkriterium> _Filter(string tabelle, int keyAgru, byte keyAaus)
        {
            // GroesserAls against DateTime.Today leaves out prices that start today, so only later
            // start days count; tabelle prefixes the column names, e.g. arvk_key_agru.
            return new List<Filterkriterium>
            {
                new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.Gleich, Tabellenfeld = tabelle + "_key_agru", Wert = keyAgru },
                new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.Gleich, Tabellenfeld = tabelle + "_key_aaus", Wert = keyAaus },
                new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.GroesserAls, Tabellenfeld = tabelle + "_ab", Wert = DateTime.Today }
            };
        }
    }
}
