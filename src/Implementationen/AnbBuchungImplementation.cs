/*
 * Books the Wareneingang entries of an AnbBuchungsParameter and then its DispoMinus entries
 * through two injected services, stopping at the first step that reports an error. Each error is
 * passed to LogSchreiber before being returned. An empty or null list skips its step with an
 * error-free result.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen.Interfaces.Buchungen;
using Implementationen.Buchungen;
using ElvoNex.Implementationen.Buchungen;

namespace Implementationen
{
    public class AnbBuchungImplementation : IAnbBuchungService
    {
        private readonly IWareneingangBuchungsService _WareneingangService;
        private readonly IDispoMinusService _DispoMinusService;

        /// <summary>
        /// The parameterless constructor wires the concrete Wareneingang and DispoMinus
        /// implementations; the other constructor accepts substitutes.
        /// </summary>
        public AnbBuchungImplementation() : this(new WareneingangBuchungsImplementation(), new DispoMinusImplementation())
        {
        }

        public AnbBuchungImplementation(IWareneingangBuchungsService wareneingangService, IDispoMinusService dispoMinusService)
        {
            _WareneingangService = wareneingangService;
            _DispoMinusService = dispoMinusService;
        }

        /// <summary>
        /// Order matters: a Wareneingang failure returns at once, so the DispoMinus entries are
        /// never booked in that case. Success yields a fresh FehlerObjekt rather than either
        /// service's result.
        /// </summary>
        public FehlerObjekt Buche(ServerParameter serverParameter, AnbBuchungsParameter anbBuchungsParameter, bool laufendeNummerZurueckSetzen)
        {
            FehlerObjekt ergebnis = _BucheWareneingangFuer(anbBuchungsParameter.WeBuchungen, laufendeNummerZurueckSetzen);
            if (ergebnis.HatFehler())
            {
                return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(serverParameter, ergebnis);
            }
            ergebnis = _BucheDispoMinusFuer(anbBuchungsParameter.DispoMinusBuchungen);
            if (ergebnis.HatFehler())
            {
                return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(serverParameter, ergebnis);
            }
            return new FehlerObjekt();
        }

        private FehlerObjekt _BucheWareneingangFuer(IList<BuchungWareneingang> buchungen, bool laufendeNummerZurueckSetzen)
        {
            // Marks every entry as reconciled before booking. The null-conditional call lets a
            // null list through to the emptiness check.
            buchungen?.Each(x => x.DisposSindAbgeglichen = true);

            return !this._ListeIstLeer(buchungen)
                ? _WareneingangService.Buche(buchungen, laufendeNummerZurueckSetzen)
                : new FehlerObjekt();
        }

        private FehlerObjekt _BucheDispoMinusFuer(IList<BuchungDispoMinus> buchungen)
        {
            return !this._ListeIstLeer(buchungen) 
                ? _DispoMinusService.Buche(buchungen) 
                : new FehlerObjekt();
        }

        /// <summary>
        /// Null and zero elements are treated the same, so both booking steps count them as nothing
        /// to do.
        /// </summary>
        private bool _ListeIstLeer<T>(IEnumerable<T> buchungen) where T : IBuchung
        {
            return buchungen == null || !buchungen.Any();
        }
    }
}
