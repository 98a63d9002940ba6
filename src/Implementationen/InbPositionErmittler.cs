/*
 * Loads the positions awaiting correction for a filter and prepares them for display. HoleAlleFuer
 * checks the arguments, reads Imda records through the Imda service and converts them with the
 * data converter. The completer then adds display data. Errors from conversion and completion are
 * written to the log instead of being returned, and an empty collection comes back as soon as a
 * stage yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    public class InbPositionErmittler : IInbPositionErmittler
    {
        private readonly IImdaService _ImdaService;
        private readonly IInbImdaDatenWandler _InbImdaDatenWandler;
        private readonly IInbPositionVervollstaendiger _InbPositionVervollstaendiger;
        private ServerParameter _ServerParameter;
        private IList<Filterkriterium> _Filter;
        private ObservableCollection<Imda> _ImdaPositionen;
        private FehlerObjekt _Fehler;
        private IList<InbPosition> _InbPositionen;

        public InbPositionErmittler() : this(new ImdaImplementation(), new InbImdaDatenWandler(), new InbPositionVervollstaendiger())
        {}
        public InbPositionErmittler(IImdaService imdaService, IInbImdaDatenWandler inbImdaDatenWandler, IInbPositionVervollstaendiger inbPositionVervollstaendiger) {
            _ImdaService = imdaService;
            _InbImdaDatenWandler = inbImdaDatenWandler;
            _InbPositionVervollstaendiger = inbPositionVervollstaendiger;
        }

        public ObservableCollection<InbPosition> HoleAlleFuer(ServerParameter serverParameter, IList<Filterkriterium> filter)
        {
            _PruefeParameter(serverParameter, filter);
            return _HoleAlleFuerNachbearbeitung();
        }

        private void _PruefeParameter(ServerParameter serverParameter, IList<Filterkriterium> filter)
        {
            if (serverParameter == null) throw new ArgumentNullException("serverParameter");
            if (filter == null) throw new ArgumentNullException("filter");
            // An empty filter list is rejected with ArgumentException, so every query carries at
            // least one criterion.
            if (!filter.Any()) throw new ArgumentException("filter");

            _ServerParameter = serverParameter;
            _Filter = filter;
        }

        private ObservableCollection<InbPosition> _HoleAlleFuerNachbearbeitung()
        {
            _LiesDaten();
            if (_ImdaPositionen == null || !_ImdaPositionen.Any()) return new ObservableCollection<InbPosition>();
            _ErmittleBuchungsdaten();
            if (_InbPositionen == null || !_InbPositionen.Any()) return new ObservableCollection<InbPosition>();
            _ErgaenzeDatenFuerDieAnzeige();
            // Copies the positions into a new ObservableCollection for the caller.
            var erg = new ObservableCollection<InbPosition>(_InbPositionen);

            return erg;
        }

        private void _LiesDaten()
        {
            _ImdaPositionen = _ImdaService.HoleAlleFuerNachbearbeitung(_ServerParameter, _Filter);
        }

        private void _ErmittleBuchungsdaten()
        {
            if (_ImdaPositionen == null || !_ImdaPositionen.Any()) return;
            // Records the converter could not parse are left out of the result, and their messages
            // reach only the log.
            _Fehler = _InbImdaDatenWandler.Zerlege(_ImdaPositionen);
            if (_Fehler.HatFehler()) _SchreibeLogEintrag(_Fehler);

            // Takes the converter's own list, so the completer below works on that same list
            // object.
            _InbPositionen = _InbImdaDatenWandler.InbPositionen;
        }

        private void _ErgaenzeDatenFuerDieAnzeige()
        {
            if (_InbPositionen == null || !_InbPositionen.Any()) 
            {
                _InbPositionen = new List<InbPosition>();
                return;
            }
            var fehler = _InbPositionVervollstaendiger.Ergaenze(_ServerParameter, _InbPositionen);
            if (fehler.HatFehler()) _SchreibeLogEintrag(fehler);
            // Completion errors are merged into the conversion errors held by this instance and
            // are not part of the return value.
            _Fehler.AddRange(fehler);
        }

        private void _SchreibeLogEintrag(FehlerObjekt fehler)
        {
            // Joins all messages with single spaces, e.g. "A" and "B" give " A B", trimmed to "A
            // B". The entry is logged at Information level under the user id with the tag IPOS.
            var eintrag = fehler.Fehlermeldungen.Aggregate(string.Empty, 
                (current, f) => current + (" " + f.Fehlermeldung)).Trim();
            LogSchreiber.SchreibeLogEintrag(LogLevel.Information, eintrag, _ServerParameter.UserId, "IPOS");
        }
    }
}
