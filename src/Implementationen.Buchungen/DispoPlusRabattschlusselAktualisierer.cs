/*
 * Stores discount positions for a booking through a discount-key determiner, then writes the key
 * it returns onto every position of the booking. Call Initialisiere first so the determiner has
 * database access. Aktualisiere then checks the input, saves, parses the returned key and assigns
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace Implementationen.Buchungen
{
    public class DispoPlusRabattschlusselAktualisierer : IDispoPlusRabattschlusselAktualisierer
    {
        private readonly IRabattschluesselErmittler _RabattschluesselErmittler;

        /// <summary>
        /// Without arguments, a concrete RabattschluesselErmittler is used; the other constructor
        /// accepts any implementation.
        /// </summary>
        public DispoPlusRabattschlusselAktualisierer()
            : this(new RabattschluesselErmittler())
        {
        }

        public DispoPlusRabattschlusselAktualisierer(IRabattschluesselErmittler rabattschluesselErmittler)
        {
            _RabattschluesselErmittler = rabattschluesselErmittler;
        }

        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _RabattschluesselErmittler.InitialisiereRabattschluesselErmittler(dbZugriff);
        }

        public FehlerObjekt Aktualisiere(IBuchungDispoPlus buchung, IList<RabattKalkulationPosition> rabatte)
        {
            // Missing or empty input returns an empty FehlerObjekt, so the caller sees no error
            // and nothing is saved.
            if (!_SindBuchungUndRabatteGueltig(buchung, rabatte))
            {
                return new FehlerObjekt();
            }

            var fehler = _SpeichereRabatte(buchung, rabatte);

            // Errors pass through unchanged; if no key was inserted, the positions keep their
            // current key.
            if (fehler.HatFehler() || string.IsNullOrEmpty(fehler.EingefuegterSchluessel))
            {
                return fehler;
            }

            // int.Parse throws if the key is not a whole number; for example, "17" becomes 17.
            var keyPrak = int.Parse(fehler.EingefuegterSchluessel);

            _Aktualisiere(buchung, keyPrak);

            return new FehlerObjekt();
        }

        #region "Implementierung"

        private FehlerObjekt _SpeichereRabatte(IBuchungDispoPlus buchung, IList<RabattKalkulationPosition> rabatte)
        {
            return _RabattschluesselErmittler.ErmittleRabattschluesselFuer(buchung.Parameter, buchung.KeyAgru, rabatte);
        }

        private bool _SindBuchungUndRabatteGueltig(IBuchungDispoPlus buchung, IEnumerable<RabattKalkulationPosition> rabatte)
        {
            return (buchung != null
                    && buchung.Positionen != null
                    && buchung.Positionen.Any()
                    && rabatte != null
                    && rabatte.Any());
        }

        private void _Aktualisiere(IBuchungDispoPlus buchung, int keyPrak)
        {
            // ToList provides ForEach, and each position receives the same key.
            buchung.Positionen.ToList().ForEach(position => position.KeyPrak = keyPrak);
        }

        #endregion
    }
}
