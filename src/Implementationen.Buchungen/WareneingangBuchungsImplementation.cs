/*
 * Books a batch of goods-receipt bookings and returns any errors as a FehlerObjekt instead of
 * throwing. Each call first splits the input into receipt and reversal lists through the splitter.
 * It turns off label printing for split bookings with UVP or season update set, then reconciles
 * them. Article seasons are then updated, and both lists are booked. Label print jobs are created
 * last. The split lists and the reset flag are kept in fields for the length of one call, so the
 * private helpers depend on _TeileBuchungenAuf having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen.Interfaces.Buchungen;
using Interfaces;
using LogSchreiber = ElvoNex.LogSchreiber;

namespace Implementationen.Buchungen
{
    [System.ServiceModel.Activation.AspNetCompatibilityRequirements(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
    [System.ServiceModel.ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class WareneingangBuchungsImplementation : IWareneingangBuchungsService
    {
        private readonly IWareneingangBuchungsAufteiler _WareneingangBuchungsAufteiler;
        private readonly IWareneingangService _WareneingangService;
        private readonly IWareneingangStornoService _WareneingangStornoService;
        private readonly IWareneingangBuchungenabgleicher _Buchungenabgleicher;
        private readonly IArtikelSaisonFortSchreiber _ArtikelSaisonFortSchreiber;
        private IList<BuchungWareneingang> _BuchungenWareneingang;
        private IList<BuchungWareneingangStorno> _BuchungenWareneingangStorno;
        private readonly IDruckjobErzeuger _DruckjobErzeuger;
        private bool _LaufendeNummerZurueckSetzen;

        /// <summary>
        /// Wires the concrete implementations for hosting; the other constructor takes the same
        /// collaborators for substitution.
        /// </summary>
        public WareneingangBuchungsImplementation() : this(
            new WareneingangBuchungsAufteiler(),
            new WareneingangImplementation(),
            new WareneingangStornoImplementation(),
            new WareneingangBuchungenabgleicher(),
            new DruckjobErzeuger(),
            new ArtikelSaisonFortSchreiber())
        {
        }

        public WareneingangBuchungsImplementation(IWareneingangBuchungsAufteiler wareneingangBuchungsAufteiler, 
            IWareneingangService wareneingangService,
            IWareneingangStornoService wareneingangStornoService, 
            IWareneingangBuchungenabgleicher buchungenabgleicher, IDruckjobErzeuger druckjobErzeuger,
            IArtikelSaisonFortSchreiber artikelSaisonFortSchreiber)
        {
            _WareneingangBuchungsAufteiler = wareneingangBuchungsAufteiler;
            _WareneingangService = wareneingangService;
            _WareneingangStornoService = wareneingangStornoService;
            _Buchungenabgleicher = buchungenabgleicher;
            _DruckjobErzeuger = druckjobErzeuger;
            _ArtikelSaisonFortSchreiber = artikelSaisonFortSchreiber;
        }

        [System.ServiceModel.OperationBehavior(Impersonation = System.ServiceModel.ImpersonationOption.Allowed)]
        public FehlerObjekt Buche(IList<BuchungWareneingang> buchungen, bool laufendeNummerZurueckSetzen)
        {
            // Kept in a field because _SchreibeArtikelSaisonFortFuer reads it further down the
            // call chain rather than receiving it as a parameter.
            _LaufendeNummerZurueckSetzen = laufendeNummerZurueckSetzen;

            try
            {
                _TeileBuchungenAuf(buchungen);

                var fehler = _SchreibeArtikelSaisonsFort();
                // A failed season update stops the call before either booking list is written.
                if (fehler.HatFehler())
                    return fehler;
                
                // Both receipt and reversal bookings are booked before the combined errors are
                // checked, so a receipt error does not stop the reversals from being attempted.
                fehler = _WareneingangService.Buche(_BuchungenWareneingang);
                fehler.AddRange(_WareneingangStornoService.Buche(_BuchungenWareneingangStorno));

                if (fehler.HatFehler())
                    return fehler;

                // Filters the caller's original list, not the split list, keeping entries with UVP
                // or season update whose DruckeEtikett flag is still set.
                return _ErzeugeDruckJobsFuerBestand(buchungen.Where(x => (x.UvpAktivieren || x.SaisonFortSchreiben) && x.DruckeEtikett).ToList());

            }
            catch (Exception ex)
            {
                // The log entry carries the UserId of the first split booking's parameter; it
                // stays empty if splitting had not produced bookings or the parameter is null.
                string itemid = string.Empty;
                if (_BuchungenWareneingang != null && _BuchungenWareneingang.Any())
                {
                    var sp = _BuchungenWareneingang.First().Parameter;
                    if (sp != null)
                        itemid = sp.UserId;
                }
                                
                LogSchreiber.SchreibeException(ex, itemid, "IPOS");
                var rueckGabe = new FehlerObjekt(ex.Message);
                
                return rueckGabe;
            }
        }

        private FehlerObjekt _ErzeugeDruckJobsFuerBestand(IList<BuchungWareneingang> buchungen)
        {
            if (!buchungen.HatElemente())
                return new FehlerObjekt();

            // Only one booking per KeyAgru is passed on. For example, three bookings with keys A,
            // A and B yield print jobs requested for A and B only.
            return _SchreibeFehlerInsLog(_DruckjobErzeuger.ErzeugeEtikettenDruckJobsFuerBestand(
                buchungen.DistinctBy(x => x.KeyAgru).Cast<IBuchung>().ToList()));
        }

        private void _TeileBuchungenAuf(IList<BuchungWareneingang> buchungen)
        {
            _WareneingangBuchungsAufteiler.ErstelleBuchungenFuer(buchungen);
            _BuchungenWareneingang = _WareneingangBuchungsAufteiler.BuchungenWareneingang;
            _BuchungenWareneingangStorno = _WareneingangBuchungsAufteiler.BuchungenWareneingangStorno;

            // Runs before reconciliation, so the reconciler already sees the cleared print flags.
            _DekativiereEttikettenDruckWennUvpOderSaisonFortschreibungAktivIst();
            _GleicheBuchungenWareneingangAb();
        }

        private void _DekativiereEttikettenDruckWennUvpOderSaisonFortschreibungAktivIst()
        {
            foreach (var buchung in _BuchungenWareneingang.Where(b => b.UvpAktivieren || b.SaisonFortSchreiben))
            {
                buchung.DruckeEtikett = false;
            }
        }

        private void _GleicheBuchungenWareneingangAb()
        {
            // A single booking already marked as reconciled skips reconciliation for the whole
            // batch.
            if (_BuchungenWareneingang.Any(x => x.DisposSindAbgeglichen))
                return;
            
            _Buchungenabgleicher.GleicheAb(_BuchungenWareneingang);
        }

        private FehlerObjekt _SchreibeArtikelSaisonsFort()
        {
            if (_BuchungenWareneingang.Any())
                return _SchreibeFehlerInsLog(_SchreibeArtikelSaisonFortFuer(_BuchungenWareneingang));

            return new FehlerObjekt();
        }

        private FehlerObjekt _SchreibeFehlerInsLog(FehlerObjekt fehler)
        {
            // Error-free results pass through unlogged; only failures are written with the batch's
            // server parameter.
            if (!fehler.HatFehler())
                return fehler;

            return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ErmittleServerParameterAus(), fehler);
        }

        private FehlerObjekt _SchreibeArtikelSaisonFortFuer(IList<BuchungWareneingang> buchungen)
        {
            // Returns an empty FehlerObjekt when no booking asks for a season update, so the
            // caller proceeds to booking.
            if (buchungen == null || !buchungen.Any() || !buchungen.Any(x=>x.SaisonFortSchreiben))
                return new FehlerObjekt();

            // Each KeyAgru is sent once. For example, flagged keys A, A and B become the list [A,
            // B].
            var agruListe = buchungen.Where(x => x.SaisonFortSchreiben).Select(x => x.KeyAgru).Distinct().ToList();

            // The stored reset flag from Buche is forwarded together with a fixed false argument.
            return _ArtikelSaisonFortSchreiber.SchreibeArtikellisteFort(_ErmittleServerParameterAus(), agruListe, false, _LaufendeNummerZurueckSetzen);
        }

        private ServerParameter _ErmittleServerParameterAus()
        {
            // The first booking's parameter stands for the whole batch; First throws if the
            // receipt list is empty.
            return _BuchungenWareneingang.First().Parameter;
        }
    }
}
