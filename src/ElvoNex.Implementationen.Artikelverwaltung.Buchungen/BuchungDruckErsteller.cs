/*
 * Wraps a list of print positions into at most one BuchungDruck for the given KeyAgru and KeyAaus.
 * The booking is flagged to print labels only. Erstelle resets the result list before building, so
 * every call returns a fresh list.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
    public class BuchungDruckErsteller : IBuchungDruckErsteller
    {
        #region Member

        private IList<BuchungDruck> _Buchungen;

        #endregion

        public IList<BuchungDruck> Erstelle(ServerParameter parameter, int keyAgru, byte keyAaus,
            IList<BuchungDruckPosition> positionen)
        {
            // The list is created before validation, so invalid input still returns an empty list
            // rather than null.
            _ErstelleLeereBuchungsliste();
            _ErstelleBuchungen(parameter, keyAgru, keyAaus, positionen);

            return _Buchungen;
        }

        #region "Implementierung"

        private void _ErstelleLeereBuchungsliste()
        {
            _Buchungen = new List<BuchungDruck>();
        }

        private void _ErstelleBuchungen(ServerParameter parameter, int keyAgru, byte keyAaus,
            IList<BuchungDruckPosition> positionen)
        {
            // A null or empty positions list adds no booking, and the caller gets an empty list.
            if (!_SindPositionenGueltig(positionen))
            {
                return;
            }

            _Buchungen.Add(_ErstelleBuchung(parameter, keyAgru, keyAaus, positionen));
        }

        private bool _SindPositionenGueltig(IEnumerable<BuchungDruckPosition> positionen)
        {
            return positionen != null && positionen.Any();
        }

        private BuchungDruck _ErstelleBuchung(ServerParameter parameter, int keyAgru, byte keyAaus,
            IList<BuchungDruckPosition> positionen)
        {
            // The print flags are fixed: a label is requested, and the delivery note and index
            // card are not. The positions list is stored as passed in.
            return new BuchungDruck
            {
                Parameter = parameter,
                KeyAgru = keyAgru,
                KeyAaus = keyAaus,
                DruckeEtikett = true,
                DruckeLieferschein = false,
                DruckeKarteiKarte = false,
                Positionen = positionen
            };
        }

        #endregion
    }
}
