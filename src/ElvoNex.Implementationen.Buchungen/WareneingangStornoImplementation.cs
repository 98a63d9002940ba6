using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Interfaces.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Storniert Wareneingaenge einer Filiale in einer Transaktion: je Position sinkt die Menge der wpag (Key) der Groesse und der
    /// Bestand; ist weniger eingegangen als storniert werden soll, gibt es einen Fehler und die Transaktion wird zurueckgerollt.
    /// </summary>
    public class WareneingangStornoImplementation : DispoBuchungImplementationBasis<BuchungWareneingangStorno>, IWareneingangStornoService
    {
        private readonly IWareneingangMapper _WareneingangMapper;

        public WareneingangStornoImplementation() : this(new WareneingangMapper(), new DbSessionFactory())
        {
        }

        public WareneingangStornoImplementation(IWareneingangMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
            _WareneingangMapper = mapper;
        }

        protected override FehlerObjekt _Buche(BuchungWareneingangStorno buchung)
        {
            var fehler = new FehlerObjekt();
            if (buchung == null || buchung.Positionen == null || !buchung.Positionen.Any())
            {
                return fehler;
            }
            if (buchung.Parameter == null)
            {
                return new FehlerObjekt("Die Buchung hat keine Serverparameter.");
            }
            foreach (var position in buchung.Positionen.Where(x => x.Menge != 0))
            {
                if (_WareneingangMapper.StorniereWareneingangPosition(buchung.Parameter, buchung, position) == 0)
                {
                    fehler.Add(string.Format("Im Wareneingang {0} sind in Groesse {1} der Filiale {2} keine {3} Paare eingegangen.",
                        position.Key, position.PosRef, buchung.KeyFili, position.Menge));
                }
            }
            return fehler;
        }
    }
}
