/*
 * Books a quantity correction for a stock return by attaching the server parameters to the booking
 * and passing it to the injected booker.
 */
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen;
using IBuchung = GlobaleDefinitionen.IBuchung;

namespace Implementationen
{
    public class RetourenUebersichtBuchungService : IRetourenUebersichtBuchungService
    {
        private readonly IBucherMengenKorrekturFuerLagerRetoure _Bucher;

        public RetourenUebersichtBuchungService() : this(new BucherMengenKorrekturFuerLagerRetoure())
        {
        }

        public RetourenUebersichtBuchungService(IBucherMengenKorrekturFuerLagerRetoure bucher)
        {
            _Bucher = bucher;
        }

        /// <summary>
        /// The cast to IBuchung throws InvalidCastException if the booking does not implement that
        /// interface, and the booker is not called.
        /// </summary>
        public Ergebnis Buche(ServerParameter serverParameter, GlobaleDefinitionen.IBuchungMengenKorrekturFuerLagerRetoure buchung)
        {
            ((IBuchung) buchung).Parameter = serverParameter;

            return _Bucher.Buche(serverParameter, buchung);
        }
    }
}
