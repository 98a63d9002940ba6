/*
 * Runs the goods receipt assignment executor once per invoice, identified by KeyIvod and KeyIvok,
 * and merges the booking errors of all runs into one FehlerObjekt.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Ordnet den offenen Positionen der Rechnungen freie Wareneingaenge ihres Lieferanten automatisch zu.</summary>
    public class InvoicWeZuordner : IInvoicWeZuordner
    {
        /// <summary>
        /// Injected through the second constructor; the parameterless constructor creates
        /// AusfuehrerWeiseWareneingaengeZu.
        /// </summary>
        private readonly IAusfuehrerWeiseWareneingaengeZu _Ausfuehrer;

        public InvoicWeZuordner() : this(new AusfuehrerWeiseWareneingaengeZu())
        {
        }

        public InvoicWeZuordner(IAusfuehrerWeiseWareneingaengeZu ausfuehrer)
        {
            _Ausfuehrer = ausfuehrer;
        }

        public FehlerObjekt WeiseZu(ServerParameter serverParameter, IList<InvRechnungsSchluesseln> rechnungen)
        {
            var fehler = new FehlerObjekt();
            // One invoice's errors do not stop the loop, and an empty list returns an empty
            // FehlerObjekt; exceptions from the executor are not caught here.
            foreach (var rechnung in rechnungen)
            {
                var ergebnis = _Ausfuehrer.Execute(serverParameter, new BuchungsparameterWeiseWareneingaengeZu { KeyIvod = rechnung.KeyIvod, KeyIvok = rechnung.KeyIvok });
                fehler.AddRange(ergebnis.Buchungsfehler);
            }
            return fehler;
        }
    }
}
