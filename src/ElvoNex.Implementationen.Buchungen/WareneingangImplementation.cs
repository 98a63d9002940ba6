/*
 * Books goods receipts on top of the dispo booking base, where _Buche handles a single booking. A
 * booking with at least one positive position gets one receipt header from the mapper and one
 * position booking per positive position. Positions tied to an order also reduce that order's
 * dispo unless the booking forbids it. Results are gathered per booking in BuchungsergebnisListe,
 * which Buche resets on each call and, if the run failed, marks with the overall error.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen.Interfaces.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Bucht Wareneingaenge in einer Transaktion: je Buchung ein Wareneingang (wkop, wpar) mit einer wpag je Position (Menge &gt; 0),
    /// der Bestand steigt. Ist die Position einem Auftrag zugeordnet (BestNr, LfdNr, Bestellfiliale) und sollen die Dispos nicht
    /// bleiben (DisposNichtReduzieren), sinkt dessen offene Dispo. Das Ergebnis je Buchung steht in <see cref="BuchungsergebnisListe"/>.
    /// </summary>
    public class WareneingangImplementation : DispoBuchungImplementationBasis<BuchungWareneingang>, IWareneingangService
    {
        private readonly IWareneingangMapper _WareneingangMapper;

        public WareneingangImplementation() : this(new WareneingangMapper(), new DbSessionFactory())
        {
        }

        public WareneingangImplementation(IWareneingangMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
            _WareneingangMapper = mapper;
            BuchungsergebnisListe = new List<IBuchungsergebnis>();
        }

        public IList<IBuchungsergebnis> BuchungsergebnisListe { get; private set; }

        public new FehlerObjekt Buche(IList<BuchungWareneingang> buchungen)
        {
            // The list is reset per call so that results of an earlier run do not carry into this
            // one.
            BuchungsergebnisListe = new List<IBuchungsergebnis>();
            var fehler = base.Buche(buchungen);
            // On failure every result collected so far gets the overall error, including bookings
            // that had no fault of their own.
            if (fehler.HatFehler())
            {
                BuchungsergebnisListe.Each(x => x.Buchungsfehler = fehler);
            }
            return fehler;
        }

        protected override FehlerObjekt _Buche(BuchungWareneingang buchung)
        {
            var fehler = new FehlerObjekt();
            // A missing booking, missing positions, or no position with Menge > 0 is not an error.
            // It returns an empty error object and adds no result entry.
            if (buchung == null || buchung.Positionen == null || !buchung.Positionen.Any(x => x.Menge > 0))
            {
                return fehler;
            }
            if (buchung.Parameter == null)
            {
                return new FehlerObjekt("Die Buchung hat keine Serverparameter.");
            }
            var keyWkop = _WareneingangMapper.LegeWareneingangAn(buchung.Parameter, buchung);
            foreach (var position in buchung.Positionen.Where(x => x.Menge > 0))
            {
                _WareneingangMapper.BucheWareneingangPosition(buchung.Parameter, buchung, keyWkop, position);
                // Dispo is touched only when branch, order number and line number are all set. A
                // negative mapper result means the size is missing in the order; it is recorded as
                // an error, and the remaining positions are still booked.
                if (!buchung.DisposNichtReduzieren && position.KeyFiliBst.HasValue && position.BestNr > 0 && position.LfdNr > 0
                    && _WareneingangMapper.BucheEingangAufDispo(buchung.Parameter, buchung, position) < 0)
                {
                    fehler.Add(string.Format("Im Auftrag {0}/{1} gibt es die Groesse {2} der Filiale {3} nicht.",
                        position.BestNr, position.LfdNr, position.PosRef, position.KeyFiliBst));
                }
            }
            // The entry is added after all positions and holds only this booking's own errors.
            BuchungsergebnisListe.Add(new BuchungsergebnisWareneingang { Buchung = buchung, Buchungsfehler = fehler });
            return fehler;
        }
    }
}
