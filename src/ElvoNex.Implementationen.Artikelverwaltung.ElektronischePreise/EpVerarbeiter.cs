/*
 * Updates electronic-price labels branch by branch. Verarbeite stores the server parameters in a
 * field and checks a boolean option that switches the feature on. It then collects the distinct
 * branch keys from all Epap records and calls the label updater once per branch. The result is an
 * empty string when the feature is off or no branches exist; otherwise it is the joined error text
 * of the branches that failed. The steps pass data through instance fields, so each call
 * overwrites the previous call's state.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.ElektronischePreise
{
    public class EpVerarbeiter : IEpVerarbeiter
    {
        private readonly IOptiService _OptiService;
        private readonly IEpapService _EpapService;
        private readonly IEpEtikettendatenAktualisierer _EpEtikettendatenAktualisierer;
        /// <summary>
        /// Holds the distinct, ascending branch keys filled in by _ErmittleFiliale and read by the
        /// processing loop.
        /// </summary>
        private IList<int> _Filialen;
        private ServerParameter _ServerParameter;

        public EpVerarbeiter() : this(new OptiImplementation(), new EpapImplementation(), new EpEtikettendatenAktualisierer()) { }

        public EpVerarbeiter(IOptiService optiService, IEpapService epapService, IEpEtikettendatenAktualisierer epEtikettendatenAktualisierer)
        {
            _OptiService = optiService;
            _EpapService = epapService;
            _EpEtikettendatenAktualisierer = epEtikettendatenAktualisierer;
        }

        public string Verarbeite(ServerParameter parameter)
        {
            // This must run first, because every later step reads _ServerParameter instead of
            // taking a parameter.
            _UebernehmeServerParameter(parameter);
            if (!_IstElektronischePreiseAktiv())
            {
                return string.Empty;
            }
            return _Verarbeite();
        }

        private void _UebernehmeServerParameter(ServerParameter parameter)
        {
            _ServerParameter = parameter;
        }

        private bool _IstElektronischePreiseAktiv()
        {
            // A false option value ends processing early with empty error text, just like a
            // successful run.
            return _OptiService.HoleBoolWert(_ServerParameter, 5064);
        }

        private string _Verarbeite()
        {
            _ErmittleFiliale(_ServerParameter);
            // With no Epap records there is nothing to update, and this counts as no error.
            if (_Filialen == null || !_Filialen.Any())
            {
                return string.Empty;
            }
            return _VerarbeiteEtikettenDerFilialen();
        }

        private void _ErmittleFiliale(ServerParameter parameter)
        {
            var epaps = _EpapService.HoleAlle(parameter).ToList();
            // Ordering before grouping yields each key once in ascending order; for example, keys
            // 3, 1, 3, 2 become 1, 2, 3.
            _Filialen = epaps.OrderBy(f => f.epap_key_fili).GroupBy(f => f.epap_key_fili).Select(e => e.Key).ToList();
        }

        private string _VerarbeiteEtikettenDerFilialen()
        {
            var fehler = string.Empty;
            foreach (var filiale in _Filialen)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.INFO, "Aktualisiere Filiale (Key): " + filiale, _ServerParameter.UserId, "EpVerarbeiter");
                var fehlerObjekt = _EpEtikettendatenAktualisierer.AktualisiereFuer(_ServerParameter, filiale);
                // A failed branch is only recorded, and the loop carries on with the remaining
                // branches.
                if (fehlerObjekt.HatFehler())
                {
                    // Failures at branches 2 and 5 give "Fehler bei der Filiale 2 Fehler bei der
                    // Filiale 5 ", with a trailing space.
                    fehler += string.Format("Fehler bei der Filiale {0}", filiale) + " ";
                }
            }
            return fehler;
        }
    }
}
