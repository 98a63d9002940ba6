/*
 * Checks goods receipts (InvWareneingang) against their stored Wpag records. PruefeWareneingaenge
 * first validates and stores the server parameters and the receipt list, then _Pruefe walks the
 * receipts one by one. For each receipt, the Wpag records matching its size keys, Wpar and Wkop
 * are loaded into _WpagListe. _PruefeWe then compares each size's WeMenge with the summed
 * wpag_menge. All messages are gathered into one FehlerObjekt, and a failing receipt does not stop
 * the others; since _WpagListe is overwritten per receipt, loading and checking must stay paired.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    public class InvWareneingangsPruefer : IInvWareneingangsPruefer
    {

        private readonly IWpagService _WpagImplementation;
        private ServerParameter _ServerParameter;
        private IList<InvWareneingang> _Wareneingaenge;
        /// <summary>
        /// Holds only the Wpag records of the receipt currently being checked; each
        /// _HoleWareneingaengeFuer call replaces it.
        /// </summary>
        private ObservableCollection<Wpag> _WpagListe;

        /// <summary>
        /// The parameterless constructor wires the concrete WpagImplementation; the other
        /// constructor accepts any IWpagService.
        /// </summary>
        public InvWareneingangsPruefer() : this(new WpagImplementation())
        {
        }

        public InvWareneingangsPruefer(IWpagService wpagImplementation)
        {
            _WpagImplementation = wpagImplementation;
        }

        public FehlerObjekt PruefeWareneingaenge(ServerParameter serverParameter, IList<InvWareneingang> wareneingaenge)
        {
            // Parameter errors end the check before any receipt is read, so the fields keep
            // whatever a previous call stored.
            var parameterFehler = _PruefeundSetzeParameter(serverParameter, wareneingaenge);
            if (parameterFehler.HatFehler())
            {
                return parameterFehler;
            }

            return _Pruefe();
        }

        private FehlerObjekt _Pruefe()
        {
            var ergebnis = new FehlerObjekt();
            foreach (var we in _Wareneingaenge)
            {
                // A receipt without sizes has no keys to query, so it is reported and skipped.
                if (we.Groessen == null || !we.Groessen.Any())
                {
                    ergebnis.Add(new Fehler { Fehlermeldung = $"Kein Groessen für KeyWkop {we.KeyWkop} KeyWpar {we.KeyWpar}." });
                    continue;
                }

                var wpagFehler = _HoleWareneingaengeFuer(we);
                if (wpagFehler.HatFehler())
                {
                    ergebnis.AddRange(wpagFehler);
                    // Skipping here matters: _WpagListe would otherwise hold an empty or earlier
                    // receipt's list when _PruefeWe runs.
                    continue;
                }

                var weFehler = _PruefeWe(we);
                if (weFehler.HatFehler())
                {
                    ergebnis.AddRange(weFehler);
                }
            }

            return ergebnis;
        }

        private FehlerObjekt _PruefeWe(InvWareneingang we)
        {
            var ergebnis = new FehlerObjekt();

            foreach (var groesse in we.Groessen)
            {
                var wpags = _WpagListe.Where(y => y.wpag_key_wpag == groesse.KeyWpag);
                if (!wpags.Any())
                {
                    ergebnis.Add(new Fehler { Fehlermeldung = $"Kein Wpag-Satz für KeyWkop {we.KeyWkop} KeyWpar {we.KeyWpar} KeyWpag {groesse.KeyWpag}." });
                }

                // The free quantity is WeMenge minus the summed wpag_menge. For example, WeMenge
                // 10 with records 4 and 6 leaves 0 and is reported, while records 4 and 3 leave 3
                // and pass.
                var summeMenge = wpags.Sum(y => y.wpag_menge);
                if ((groesse.WeMenge - summeMenge) <= 0)
                {
                    ergebnis.Add(new Fehler { Fehlermeldung = $"Keine freie Menge mehr für KeyWkop {we.KeyWkop} KeyWpar {we.KeyWpar} KeyWpag {groesse.KeyWpag}." });
                }
            }

            return ergebnis;
        }

        private FehlerObjekt _HoleWareneingaengeFuer(InvWareneingang we)
        {
            try
            {
                var wpagKeys = _ErstelleWpagSchluesselListe(we);
                var filter = _ErstellWpagFilter(wpagKeys, we);
                // The filter limits the query to the listed size keys plus this receipt's Wpar and
                // Wkop. Any exception from the service becomes an error message in the catch
                // below.
                _WpagListe = _WpagImplementation.HoleZugeordneteMengeFuerFilter(_ServerParameter, filter);
                if (!_WpagListe.Any())
                {
                    return new FehlerObjekt($"Keine Wareneingänge für KeyWkop {we.KeyWkop} KeyWpar {we.KeyWpar} KeyWpag {wpagKeys}.");
                }
            }
            catch (Exception ex)
            {
                return new FehlerObjekt($"Fehler beim Holen der Wareneingänge. {ex}");
            }

            return new FehlerObjekt();
        }

        private List<Filterkriterium> _ErstellWpagFilter(string keywpags, InvWareneingang we)
        {
            return new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.SelectIn, "wpag_key_wpag", keywpags),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.Gleich, "wpag_key_wpar", we.KeyWpar),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.Gleich, "wpag_key_wkop", we.KeyWkop)
            };
        }

        private string _ErstelleWpagSchluesselListe(InvWareneingang we)
        {
            // Joins the size keys, for example into "12, 15, ", and hands the trailing separator
            // to EntferneAmEnde; the result feeds the SelectIn filter.
            var ergebnis = we.Groessen.Aggregate(string.Empty, (current, groesse) => current + groesse.KeyWpag + ", ");
            return ergebnis.EntferneAmEnde(", ");
        }

        private FehlerObjekt _PruefeundSetzeParameter(ServerParameter serverParameter, IList<InvWareneingang> wareneingaenge)
        {
            if (serverParameter == null)
            {
                return new FehlerObjekt("Keine Serverparameter übergeben.");
            }

            if (wareneingaenge == null || !wareneingaenge.Any())
            {
                return new FehlerObjekt("Keine Wareneingänge übergeben.");
            }

            _ServerParameter = serverParameter;
            _Wareneingaenge = wareneingaenge;
            return new FehlerObjekt();
        }
    }
}
