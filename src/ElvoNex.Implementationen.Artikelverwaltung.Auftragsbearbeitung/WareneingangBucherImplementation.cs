/*
 * Turns one goods-receipt booking parameter into a combined booking and submits it. The combined
 * booking holds one goods-receipt booking, dispo-minus bookings only when remaining dispos are to
 * be cancelled, and the season, distribution key and distribution flag. It goes to the booking
 * service, and the distribution step runs only when that call reports no errors and distribution
 * was requested. The public Buche stores its arguments in fields that the private helpers read, so
 * each call replaces the previous call's state. Exceptions are logged and returned as an error
 * object instead of propagating.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode =
        AspNetCompatibilityRequirementsMode.Allowed)]
    public class WareneingangBucherImplementation : IWareneingangBucherService
    {
        private readonly IAnbBuchungService _AnbBuchungService;
        private readonly IWareneingangBuchungErsteller _WareneingangBuchungErsteller;
        private readonly IDispoMinusBuchungErsteller _DispoMinusBuchungErsteller;
        private readonly IAnbErstverteilungDurchfuehrer _VerteilungDurchfuehrer;
        private readonly IOptiService _OptiService;
        private ServerParameter _ServerParameter;
        private WareneingangBuchungsParameter _Parameter;
        private bool _LfdNrBeiArtikelnrAenderungZuruecksetzen;

        public WareneingangBucherImplementation()
            : this(new AnbBuchungImplementation(),
                new WareneingangBuchungErsteller(),
                new DispoMinusBuchungErsteller(),
                new AnbErstverteilungDurchfuehrer(),
                new OptiImplementation())
        {
        }

        public WareneingangBucherImplementation(IAnbBuchungService anbBuchungService,
            IWareneingangBuchungErsteller wareneingangBuchungErsteller,
            IDispoMinusBuchungErsteller dispoMinusBuchungErsteller,
            IAnbErstverteilungDurchfuehrer verteilungDurchfuehrer,
            IOptiService optiService)
        {
            _AnbBuchungService = anbBuchungService;
            _WareneingangBuchungErsteller = wareneingangBuchungErsteller;
            _DispoMinusBuchungErsteller = dispoMinusBuchungErsteller;
            _VerteilungDurchfuehrer = verteilungDurchfuehrer;
            _OptiService = optiService;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt Buche(ServerParameter serverParameter, WareneingangBuchungsParameter parameter, bool lfdNrBeiArtikelnrAenderungZuruecksetzen)
        {
            _ServerParameter = serverParameter;
            _Parameter = parameter;
            _LfdNrBeiArtikelnrAenderungZuruecksetzen = lfdNrBeiArtikelnrAenderungZuruecksetzen;
            return _Buche();
        }

        private FehlerObjekt _Buche()
        {
            try
            {
                // Option 59, false by default, is read on every call and handed to the
                // goods-receipt booking creator.
                var vkSollAlsVkSoll = _OptiService.HoleBoolWertMitDefault(_ServerParameter, 59, false);

                var anbBuchungsParameter = _ErstelleBuchungen(_Parameter, vkSollAlsVkSoll);

                return _Buche(_ServerParameter, anbBuchungsParameter, _LfdNrBeiArtikelnrAenderungZuruecksetzen);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "IPOS");
                return new FehlerObjekt(ex.Message);
            }
        }

        private AnbBuchungsParameter _ErstelleBuchungen(WareneingangBuchungsParameter parameter, bool vkSollAlsVkSoll)
        {
            return new AnbBuchungsParameter
            {
                WeBuchungen = _ErstelleWeBuchungen(parameter, vkSollAlsVkSoll),
                DispoMinusBuchungen = parameter.RestDisposStornieren ? _ErstelleDispoMinusBuchungen(parameter) : new List<BuchungDispoMinus>(),
                SaisonFortSchreiben = parameter.AufAktuelleSaisonAendern,
                KeyVert = parameter.KeyVert,
                VerteilungDurchfuehren = parameter.VerteilungDurchfuehren
            };
        }

        private List<BuchungWareneingang> _ErstelleWeBuchungen(WareneingangBuchungsParameter parameter, bool vkSollAlsVkSoll)
        {
            // The list always holds exactly one goods-receipt booking, built from the whole
            // parameter.
            return new List<BuchungWareneingang>
            {
                _WareneingangBuchungErsteller.ErstelleBuchungAus(_ServerParameter, parameter, vkSollAlsVkSoll)
            };
        }

        private IList<BuchungDispoMinus> _ErstelleDispoMinusBuchungen(WareneingangBuchungsParameter parameter)
        {
            return _DispoMinusBuchungErsteller.ErstelleDispoMinusBuchungen(
                _ServerParameter,
                parameter.RestDispoMengen,
                parameter.Bestellkonditionen,
                parameter.DruckVorgabe,
                parameter.BestNr,
                (short)parameter.LfdNr);
        }

        private FehlerObjekt _Buche(ServerParameter serverParameter, AnbBuchungsParameter anbBuchungsParameter, bool laufendeNummerZurueckSetzen)
        {
            // When distributing, label printing moves from the individual bookings to the combined
            // parameter. The flag has to be captured before the loop clears it on every booking,
            // or the label request would be lost.
            if (anbBuchungsParameter.VerteilungDurchfuehren)
            {
                var wareneingangsBuchung =
                    anbBuchungsParameter.WeBuchungen.FirstOrDefault(x => x.DruckeEtikett);
                anbBuchungsParameter.DruckeEtikett = wareneingangsBuchung != null;
                foreach (var wareneingangBuchung in anbBuchungsParameter.WeBuchungen)
                {
                    wareneingangBuchung.DruckeEtikett = false; // beim normalen Buchen in der ANBBUCHUNG soll kein Etikett gedruckt werden
                }
            }

            var fehlerObjekt = _AnbBuchungService.Buche(serverParameter, anbBuchungsParameter, laufendeNummerZurueckSetzen);
            // A null or error-bearing result is returned unchanged and distribution is skipped;
            // only a clean result leads on to the distribution step, whose result then replaces
            // it.
            return (fehlerObjekt == null || fehlerObjekt.HatFehler()) ? fehlerObjekt : _FuehereVerteilungDurch(serverParameter, anbBuchungsParameter);
        }


        private FehlerObjekt _FuehereVerteilungDurch(ServerParameter serverParameter, AnbBuchungsParameter anbBuchungsParameter)
        {
            // Without distribution an empty error object is returned, which callers read as
            // success.
            if (!anbBuchungsParameter.VerteilungDurchfuehren)
            {
                return new FehlerObjekt();
            }

            try
            {
                // A new position service is handed to the distribution step before each run.
                _VerteilungDurchfuehrer.InitialisiereService(new AnbPositionImplementation());
                return _VerteilungDurchfuehrer.FuehreVerteilungDurch(serverParameter, anbBuchungsParameter);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                // The rethrown exception is caught in the parameterless _Buche, which logs it a
                // second time and returns its message as an error object.
                throw;
            }
        }
    }
}
