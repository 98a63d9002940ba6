/*
 * Removes invoice-to-goods-receipt assignments per invoice head or per invoice position, running
 * the AusfuehrerLoeseRechnungszuordnungenAuf once per item. Both public overloads first store the
 * server and booking parameters, then loop over the items. Each item's errors are collected into
 * one FehlerObjekt without stopping at the first failure, and results with errors are logged
 * before being returned. For whole invoices an empty Wezi key string is passed; for positions, the
 * Wezi keys of the position's sizes are joined into a list. _AusfuehrerAufrufen reads the stored
 * _ServerParameter, so the parameter step must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    public class InvZuordnungsAufheber : IInvZuordnungsAufheber
    {
        private ServerParameter _ServerParameter;
        private InvRechnungsBuchungsParameter _BuchungsParameter;
        private readonly IAusfuehrerLoeseRechnungszuordnungenAuf _LoeseRechnungszuordnungenAuf;

        public InvZuordnungsAufheber() : this(new AusfuehrerLoeseRechnungszuordnungenAuf())
        {
        }

        public InvZuordnungsAufheber(IAusfuehrerLoeseRechnungszuordnungenAuf loeseRechnungszuordnungenAuf)
        {
            _LoeseRechnungszuordnungenAuf = loeseRechnungszuordnungenAuf;
        }

        public FehlerObjekt HebeZuordnungenAuf(ServerParameter serverParameter, IList<InvRechnungsposition> rechnungspositionen, InvRechnungsBuchungsParameter buchungsParameter)
        {
            // Null parameters throw ArgumentNullException inside this call rather than producing a
            // FehlerObjekt, so callers get an exception for them.
            var ergebnis = _PruefeUndSpeichereParameter(serverParameter, buchungsParameter);
            if (ergebnis.HatFehler())
            {
                return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ServerParameter, ergebnis);
            }

            // A null or empty position list counts as an error and is logged, not treated as
            // nothing to do.
            if (rechnungspositionen == null || !rechnungspositionen.Any())
            {
                return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ServerParameter, new FehlerObjekt(new List<Fehler> { new Fehler { Fehlermeldung = "Keine Rechnungspositioen für die Zuordnungaufhebung." } }));
            }

            // Success returns the empty result without a log entry; only results with errors reach
            // LogSchreiber.
            ergebnis = _HebeZuordnungenAuf(rechnungspositionen);
            if (!ergebnis.HatFehler())
            {
                return ergebnis;
            }

            return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ServerParameter, ergebnis);
        }

        public FehlerObjekt HebeZuordnungenAuf(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungen, InvRechnungsBuchungsParameter buchungsParameter)
        {
            var ergebnis = _PruefeUndSpeichereParameter(serverParameter, buchungsParameter);
            if (ergebnis.HatFehler())
            {
                return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ServerParameter, ergebnis);
            }

            if (rechnungen == null || !rechnungen.Any())
            {
                return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ServerParameter, new FehlerObjekt(new List<Fehler> { new Fehler { Fehlermeldung = "Keine Rechnungen für die Zuordnungaufhebung." } }));
            }
            ergebnis = _HebeZuordnungenAuf(rechnungen);
            if (!ergebnis.HatFehler())
            {
                return ergebnis;
            }

            return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ServerParameter, ergebnis);
        }

        private FehlerObjekt _HebeZuordnungenAuf(IEnumerable<InvRechnungskopf> rechnungen)
        {
            var ergebnisGesamt = new FehlerObjekt();
            foreach (var re in rechnungen)
            {
                // Whole invoices are processed with only their ivod and ivok keys and an empty
                // Wezi key list.
                var ergebnis = _HebeZuordnungAufFuer(re.IvokKeyIvod, re.IvokKeyIvok, String.Empty);
                if (ergebnis.HatFehler())
                {
                    ergebnisGesamt.AddRange(ergebnis);
                }
            }

            return ergebnisGesamt;
        }

        private FehlerObjekt _HebeZuordnungenAuf(IEnumerable<InvRechnungsposition> rechnungspositionen)
        {
            var ergebnisGesamt = new FehlerObjekt();
            foreach (var re in rechnungspositionen)
            {
                var weziKeys = _ErstelleWeziSchluesselListe(re);
                // A failing position adds its errors to the total, and the loop goes on with the
                // next position.
                var ergebnis = _HebeZuordnungAufFuer(re.KeyIvod, re.KeyIvok, weziKeys);
                if (ergebnis.HatFehler())
                {
                    ergebnisGesamt.AddRange(ergebnis);
                }
            }

            return ergebnisGesamt;
        }

        private string _ErstelleWeziSchluesselListe(InvRechnungsposition re)
        {
            // Joins Wezi keys 5 and 9, for example, into "5, 9, " and hands the trailing separator
            // to EntferneAmEnde.
            var ergebnis = re.Groessen.Aggregate(string.Empty, (current, groesse) => current + groesse.KeyWezi + ", ");
            return ergebnis.EntferneAmEnde(", ");
        }


        private FehlerObjekt _HebeZuordnungAufFuer(int keyIvod, short keyIvok, string wezikeys)
        {
            try
            {
                // Any exception from the executor becomes a FehlerObjekt carrying the exception
                // text, so one failing item does not abort the loop.
                return _AusfuehrerAufrufen(keyIvod, keyIvok, wezikeys);
            }
            catch (Exception ex)
            {
                return new FehlerObjekt(new List<Fehler> { new Fehler { Fehlermeldung = $"Beim Zuordnungsaufheben für Rechnungen ist ein Fehler aufgetreten. {ex}. " } });
            }
        }

        private FehlerObjekt _AusfuehrerAufrufen(int keyIvod, short keyIvok, string wezikeys)
        {
            var parameter = new BuchungsparameterLoeseRechnungszuordnungenAuf
            {
                KeyIvod = keyIvod,
                KeyIvok = keyIvok,
                StringlisteKeyWezi = wezikeys,
            };

            // A null result is reported as its own error; otherwise the executor's Buchungsfehler
            // becomes this item's result.
            var ergebnis = _LoeseRechnungszuordnungenAuf.Execute(_ServerParameter, parameter);
            if (ergebnis == null)
            {
                return new FehlerObjekt(new List<Fehler> { new Fehler { Fehlermeldung = "Das Zuordnungsaufheben für Rechnungen ist ohne Rückgabewert beendet worden." } });
            }

            return ergebnis.Buchungsfehler;
        }

        /// <summary>
        /// Stores both parameters in fields for the later executor calls. It throws only on null
        /// and otherwise always returns an empty FehlerObjekt.
        /// </summary>
        private FehlerObjekt _PruefeUndSpeichereParameter(ServerParameter serverParameter, InvRechnungsBuchungsParameter buchungsParameter)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException(nameof(serverParameter));
            }

            if (buchungsParameter == null)
            {
                throw new ArgumentNullException(nameof(buchungsParameter));
            }

            _ServerParameter = serverParameter;
            _BuchungsParameter = buchungsParameter;

            var ergebnis = new FehlerObjekt();

            return ergebnis;
        }
    }
}
