/*
 * Books dispatch minus for one booking at a time through the shared mapper. Positions with
 * quantity 0 are skipped. Positions without an order link, or with too little open dispatch, each
 * add an error, and the rest continue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Interfaces.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Bucht Dispo minus: jede Position (Menge != 0) muss einer offenen Dispo zugeordnet sein (Bestellnummer, LaufendeNummer);
    /// deren bpag_menge sinkt um die Menge (nur wenn so viel offen ist) und abes_m_dispo ebenso. Sonst ein Fehler je Position.
    /// </summary>
    public class DispoMinusImplementation : DispoBuchungImplementationBasis<BuchungDispoMinus>, IDispoMinusService
    {
        public DispoMinusImplementation() : this(new DispoBuchungMapper(), new DbSessionFactory())
        {
        }

        public DispoMinusImplementation(IDispoBuchungMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        protected override FehlerObjekt _Buche(BuchungDispoMinus buchung)
        {
            var fehler = new FehlerObjekt();
            // A null booking, or one without positions, books nothing and reports no error.
            if (buchung == null || !buchung.HatPositionen())
            {
                return fehler;
            }
            if (buchung.Parameter == null)
            {
                return new FehlerObjekt("Die Buchung hat keine Serverparameter.");
            }
            foreach (var position in buchung.Positionen.Where(x => x.Menge != 0))
            {
                // Order number and running number must both be positive to identify the dispatch.
                if (position.Bestellnummer <= 0 || position.LaufendeNummer <= 0)
                {
                    fehler.Add(string.Format("Die Groesse {0} ist keiner offenen Dispo zugeordnet.", position.PosRef));
                    continue;
                }
                // The mapper returning 0 means no dispatch row was reduced. For example, order
                // 1234/2, size 3 and quantity 5 give "Im Auftrag 1234/2 sind in Groesse 3 keine 5
                // Dispositionen offen."
                if (_Mapper.BucheDispoMinusPosition(buchung.Parameter, buchung, position) == 0)
                {
                    fehler.Add(string.Format("Im Auftrag {0}/{1} sind in Groesse {2} keine {3} Dispositionen offen.",
                        position.Bestellnummer, position.LaufendeNummer, position.PosRef, position.Menge));
                }
            }
            return fehler;
        }
    }
}
