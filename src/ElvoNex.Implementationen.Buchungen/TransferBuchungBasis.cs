/*
 * Shared helpers for the transfer bookings. A derived class filters its Lsbp positions and hands
 * them, together with a delegate, to _BucheInTransaktion. That method opens a session, binds the
 * lsbp and stock services to the session's data access and runs the delegate inside one
 * transaction. The delegate uses _BucheBestand for stock and _SpeicherePosition for the position,
 * so both helpers only work after that binding. _Empfangen and _Empfangene decide which positions
 * and quantities count as received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Das Gemeinsame der Transferbuchungen: in einer Transaktion fuellen sie die Warenbewegungen (wabe) der Buchung und
    /// schreiben den Bestand der Filialen (abes_m_bestand) und die Lieferscheinpositionen (lsbp) fort. Unterwegs ist die
    /// offene Menge einer Position (lsbp_menge_offen); sie liegt in keinem Filialbestand.
    /// </summary>
    public abstract class TransferBuchungBasis
    {
        private readonly IDbSessionFactory _DbSessionFactory;
        /// <summary>
        /// Both services are shared by all calls and are rebound to the current data access on each
        /// transaction.
        /// </summary>
        private readonly ILsbpService _LsbpService;
        private readonly IAbesService _AbesService;

        protected TransferBuchungBasis() : this(new DbSessionFactory(), new LsbpImplementation(), new AbesImplementation())
        {
        }

        protected TransferBuchungBasis(IDbSessionFactory dbSessionFactory, ILsbpService lsbpService, IAbesService abesService)
        {
            _DbSessionFactory = dbSessionFactory;
            _LsbpService = lsbpService;
            _AbesService = abesService;
        }

        protected static string PcName
        {
            // The server's machine name, passed as PcName into the wabe bookings.
            get { return Environment.MachineName; }
        }

        protected FehlerObjekt _BucheInTransaktion(IList<Lsbp> positionen, Func<IDbZugriff, FehlerObjekt> buchung)
        {
            if (!positionen.Any())
            {
                // An empty list is not an error and opens no session.
                return new FehlerObjekt();
            }
            return _DbSessionFactory.CreateSession().FuehreInTransaktionAus(dbZugriff =>
            {
                // The services are bound before the delegate runs because its calls to
                // _BucheBestand and _SpeicherePosition go through them.
                _LsbpService.InitialisiereImplementation(dbZugriff);
                _AbesService.InitialisiereImplementation(dbZugriff);
                return buchung(dbZugriff);
            });
        }

        /// <summary>Aendert den Bestand der Groesse der Position in der Filiale um menge.</summary>
        protected FehlerObjekt _BucheBestand(ServerParameter parameter, Lsbp position, int keyFili, int menge)
        {
            // Stock is keyed by branch, article (agru, aaus) and size reference; the first
            // matching row is used.
            var bestand = _AbesService.HoleAlleFuerFilter(parameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.Und, Operator.Gleich, x => x.abes_key_fili, keyFili),
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.Und, Operator.Gleich, x => x.abes_key_agru, position.lsbp_key_agru),
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.Und, Operator.Gleich, x => x.abes_key_aaus, position.lsbp_key_aaus),
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.Und, Operator.Gleich, x => x.abes_pos_ref, position.lsbp_pos_ref)
            }).FirstOrDefault();
            if (bestand == null)
            {
                // When no row exists yet, a new one is created and menge is added to its default
                // stock, so a withdrawal of 3 leaves a new row at -3.
                bestand = new Abes { abes_mandant = parameter.Mandant, abes_key_fili = keyFili, abes_key_agru = position.lsbp_key_agru,
                                     abes_key_aaus = position.lsbp_key_aaus, abes_pos_ref = position.lsbp_pos_ref, Status = ElementStatus.Neu };
            }
            else
            {
                // An existing row is marked changed and a new one new, so the save can tell them
                // apart.
                bestand.Status = ElementStatus.Geaendert;
            }
            bestand.abes_m_bestand += menge;
            return _AbesService.Speichere(parameter, bestand);
        }

        protected FehlerObjekt _SpeicherePosition(ServerParameter parameter, Lsbp position, int menge, int offen, StatusTransfer status)
        {
            position.lsbp_menge = menge;
            position.lsbp_menge_offen = offen;
            position.lsbp_status = (short)status;
            position.lsbp_budat = DateTime.Now;
            position.Status = ElementStatus.Geaendert;
            return _LsbpService.Speichere(parameter, position);
        }

        protected static BuchungTransfereingangPosition _ErstellePosition(ServerParameter parameter, Lsbp position, int menge)
        {
            // Keeps the lsbp direction from the von branch to the an branch, and stamps the
            // current time and the editor as the booking person.
            return new BuchungTransfereingangPosition
            {
                VonKeyFiliale = position.lsbp_von_key_fili,
                AnKeyFiliale = position.lsbp_an_key_fili,
                KeyAgru = position.lsbp_key_agru,
                KeyAaus = position.lsbp_key_aaus,
                PosRef = position.lsbp_pos_ref,
                Menge = menge,
                Buchungsdatum = DateTime.Now,
                KeyPers = parameter.Editor
            };
        }

        /// <summary>Die empfangene Menge einer Position.</summary>
        protected static int _Empfangen(Lsbp position)
        {
            // Example: quantity 10 with 4 still open gives 6 received.
            return position.lsbp_menge - position.lsbp_menge_offen;
        }

        /// <summary>Die Positionen, von denen etwas eingebucht ist (zwischen- oder eingebucht, nicht storniert oder retourniert).</summary>
        protected static List<Lsbp> _Empfangene(IEnumerable<Lsbp> positionen)
        {
            // A position needs both a positive received quantity and the status Zwischengebucht or
            // Eingebucht, so positions already set to Retoure or Storniert drop out.
            return positionen.Where(x => _Empfangen(x) > 0 && (x.lsbp_status == (short)StatusTransfer.Zwischengebucht || x.lsbp_status == (short)StatusTransfer.Eingebucht)).ToList();
        }
    }
}
