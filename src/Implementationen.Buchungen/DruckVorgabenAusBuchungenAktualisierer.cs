/*
 * Loads print defaults through a provider and applies the defaults for the Dispo process to
 * dispo-plus and dispo-minus bookings. Lade validates the server parameter, asks the provider to
 * load, and logs any exception instead of passing it on. Aktualisiere returns at once when the
 * list holds no dispo bookings; otherwise it fetches the Dispo default from the provider and hands
 * its Karteikarte, Lieferschein and Etikett values to the selected bookings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

// ReSharper disable once CheckNamespace
namespace Implementationen.Buchungen
{
    public class DruckVorgabenAusBuchungenAktualisierer : IDruckVorgabenAusBuchungenAktualisierer
    {
        private readonly IDruckVorgabenBereitsteller _DruckVorgabenBereitsteller;

        #region Konstruktoren
        public DruckVorgabenAusBuchungenAktualisierer() : this(new DruckVorgabenBereitsteller())
        {
        }

        public DruckVorgabenAusBuchungenAktualisierer(IDruckVorgabenBereitsteller druckVorgabenBereitsteller)
        {
            _DruckVorgabenBereitsteller = druckVorgabenBereitsteller;
        }
        #endregion

        #region Interface IDruckVorgabenAusBuchungenReloader
        public void Lade(ServerParameter serverParameter)
        {
            // Checked outside the try block, so a null parameter throws ArgumentNullException
            // instead of being logged, and the catch can safely read UserId.
            _PruefeServerParameter(serverParameter);
            _LadeDruckVorgaben(serverParameter);
        }

        private void _LadeDruckVorgaben(ServerParameter serverParameter)
        {
            try
            {
                _DruckVorgabenBereitsteller.Lade(serverParameter);
            }
            catch (Exception fehler)
            {
                // Swallowed after logging at Error level with the user id, so the caller does not
                // learn that loading failed.
                LogSchreiber.SchreibeException(LogLevel.Error, fehler, serverParameter.UserId, "IPOS");
            }
        }
        
        private void _PruefeServerParameter(ServerParameter serverParameter)
        {
            if(serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
        }
        #endregion

        #region Interface IDruckVorgabenAusBuchungenAktualisierer
        public void Aktualisiere(IList<IBuchung> buchungen)
        {
            // A null list throws from OfType. OfType also matches types derived from the two dispo
            // classes, whereas the selection below matches exact types only.
            if(!_EnthaeltDieListeDisposBuchungen(buchungen))
            {
                return;
            }

            _AktualisiereDruckVorgaben(buchungen);
        }

        private void _AktualisiereDruckVorgaben(IEnumerable<IBuchung> buchungen)
        {
            var dispoBuchungen = _ErmittleDispoBuchungen(buchungen);
            var druckVorgaben = _ErmitteleDruckVorgabeFuerDispoBuchungen();
            // The same Dispo default is applied to plus and minus bookings alike.
            dispoBuchungen.SetzeDruckVorgaben(druckVorgaben.Karteikarte, druckVorgaben.Lieferschein, druckVorgaben.Etikett);
        }

        private DruckVorgabe _ErmitteleDruckVorgabeFuerDispoBuchungen()
        {
            return _DruckVorgabenBereitsteller.Ermittle(BuchungsVorgaenge.Dispo);
        }

        private IList<IBuchung> _ErmittleDispoBuchungen(IEnumerable<IBuchung> buchungen)
        {
            var dispoBuchungen = buchungen.Where(buchung => buchung.GetType() == typeof(BuchungDispoPlus) || buchung.GetType() == typeof(BuchungDispoMinus)).ToList();
            return dispoBuchungen;
        }

        private bool _EnthaeltDieListeDisposBuchungen(IList<IBuchung> buchungen)
        {
            return buchungen.OfType<BuchungDispoPlus>().Any() || buchungen.OfType<BuchungDispoMinus>().Any();
        }
        #endregion
    }
}
