/*
 * Starts recalculation of marketplace prices for a price action through the injected IMpapService.
 * When AbverkaufsquoteVerwenden, ProfitabilityVerwenden or VkAktVerwenden is set, it takes the
 * matrix route; otherwise it runs one flat update over a filter. AktualisiereAktion works on every
 * position of the action and loads them itself for the matrix route. AktualisierePositionen works
 * only on the positions the caller put into the action. Both public methods catch any exception
 * and return its message in a FehlerObjekt instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;
using System.ServiceModel;

namespace Implementationen
{
    public class MpaPreisaktualisierer : IMpaPreisaktualisierer
    {
        private readonly IMpapService _MpapService;
        private readonly IMpaPreismodulArtikelMapper _MpaPreismodulArtikelMapper;

        /// <summary>
        /// The default constructor wires the concrete service and mapper; the second constructor
        /// lets both be supplied from outside.
        /// </summary>
        public MpaPreisaktualisierer()
            : this(new MpapImplementation(), new MpaPreismodulArtikelMapper())
        {
        }

        public MpaPreisaktualisierer(IMpapService mpapService, IMpaPreismodulArtikelMapper mpaPreismodulArtikelMapper)
        {
            _MpapService = mpapService;
            _MpaPreismodulArtikelMapper = mpaPreismodulArtikelMapper;
        }


        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt AktualisiereAktion(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
        {
            try
            {
                // Restricts the update to rows of this action by matching mpap_key_mpak to the key
                // in the action head.
                List<Filterkriterium> marktplatzpreisFilter = Filterkriterium.FilterkriterienFuer<Mpap>(Filtertyp.Equal, Operator.Gleich, m => m.mpap_key_mpak, aktion.Kopf.mpak_key_mpak);
                if (aktion.PreisBerechnung.AbverkaufsquoteVerwenden
                    || aktion.PreisBerechnung.ProfitabilityVerwenden
                    || aktion.PreisBerechnung.VkAktVerwenden)
                {
                    return _AktualisiereMarktplatzpreiseUeberMatrix(serverParameter, aktion, marktplatzpreisFilter);
                }
                return _MpapService.AktualisiereMarktplatzpreise(serverParameter, marktplatzpreisFilter, aktion.PreisBerechnung);
            }
            catch (Exception ex)
            {
                return new FehlerObjekt(ex.Message);
            }
        }

        private FehlerObjekt _AktualisiereMarktplatzpreiseUeberMatrix(ServerParameter serverParameter, 
            MarktplatzPreiseAktion aktion, List<Filterkriterium> filter)
        {
            // Loads every position of the action with the same filter, because the matrix route
            // classifies each entry of aktion.Positionen by its own key figure.
            ObservableCollection<MpaPreismodulArtikel> preisArtikel = _MpaPreismodulArtikelMapper.HoleAlleFuerFilter(serverParameter, filter);
            // A null or empty result ends with the resource text EsWurdenKeineArtikelGefunden, and
            // no price update runs.
            if (preisArtikel == null || !preisArtikel.Any())
            {
                return new FehlerObjekt(ElvoNex.Resourcen.StaticsResourcen.Resourcen["EsWurdenKeineArtikelGefunden"]);
            }

            // Replaces the positions on the caller's action object, so after the call
            // aktion.Positionen holds the loaded list.
            aktion.Positionen = preisArtikel;
            return _MpapService.AktualisiereMarktplatzpreiseUeberMatrix(serverParameter, aktion);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt AktualisierePositionen(ServerParameter serverParameter, 
            MarktplatzPreiseAktion aktion)
        {
            try
            {
                // The matrix route uses aktion.Positionen exactly as passed, without reloading, so
                // only the positions given there can change.
                if (aktion.PreisBerechnung.AbverkaufsquoteVerwenden
                    || aktion.PreisBerechnung.ProfitabilityVerwenden
                    || aktion.PreisBerechnung.VkAktVerwenden) 
                {
                    return _MpapService.AktualisiereMarktplatzpreiseUeberMatrix(serverParameter, aktion);
                }

                // The flat route filters on the action key plus an IN list of the chosen position
                // keys.
                IList<Filterkriterium> filter = _ErstelleFilterFuerPositionen(aktion);

                return _MpapService.AktualisiereMarktplatzpreise(serverParameter,
                    filter, aktion.PreisBerechnung);
            }
            catch (Exception ex)
            {
                return new FehlerObjekt(ex.Message);
            }
        }

        private IList<Filterkriterium> _ErstelleFilterFuerPositionen(MarktplatzPreiseAktion aktion)
        {
            return new List<Filterkriterium>()
            {
                Filterkriterium.FilterkriteriumFuer<Mpap>(Filtertyp.Equal, Operator.Gleich, m => m.mpap_key_mpak, aktion.Kopf.mpak_key_mpak),
                Filterkriterium.FilterkriteriumFuer<Mpap>(Filtertyp.Equal, Operator.SelectIn, m => m.mpap_key_mpap, 
                    _ErstelleKeyListe(aktion.Positionen))
            };
        }

        private string _ErstelleKeyListe(IEnumerable<MpaPreismodulArtikel> positionen)
        {
            // Joins the position keys with commas and no spaces; for example, keys 5, 9 and 12
            // give "5,9,12".
            return string.Join(",", positionen.Select(x => x.mpap_key_mpap.ToString()));
        }
    }
}
