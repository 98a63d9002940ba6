/*
 * Writes new purchase conditions for dispatch positions through the bpag mapper. If
 * InitialisiereImplementation supplied a data access, bookings run in it directly. Otherwise a new
 * session transaction is opened, and the mapper is bound to it for the run and unbound afterwards.
 * Exceptions from either path are logged and returned as error text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Interfaces.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Bucht neue EK-Konditionen: je Position bpag_ek = EkNetto und bpag_key_akez = KeyAkez, alles in einer Transaktion
    /// (der von InitialisiereImplementation oder einer eigenen).
    /// </summary>
    public class BuchungDispoEkKonditionenImplementation : IBuchungDispoEkKonditionenService
    {
        private readonly IBpagMapper _BpagMapper;
        private readonly IDbSessionFactory _SessionFactory;
        /// <summary>
        /// Null until InitialisiereImplementation is called; its value decides whether Buche opens
        /// its own transaction.
        /// </summary>
        private IDbZugriff _DbZugriff;

        public BuchungDispoEkKonditionenImplementation() : this(new BpagMapper(), new DbSessionFactory())
        {
        }

        public BuchungDispoEkKonditionenImplementation(IBpagMapper bpagMapper, IDbSessionFactory sessionFactory)
        {
            _BpagMapper = bpagMapper;
            _SessionFactory = sessionFactory;
        }

        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
            _BpagMapper.InitialisiereMapper(dbZugriff);
        }

        public FehlerObjekt Buche(IList<BuchungDispoEkKonditionen> buchungen)
        {
            // Null or empty input returns an empty FehlerObjekt without touching the database.
            if (buchungen == null || !buchungen.Any())
            {
                return new FehlerObjekt();
            }
            // The first booking's parameters are used only to name the user in the log.
            var parameter = buchungen.First().Parameter;
            try
            {
                if (_DbZugriff != null)
                {
                    return _Buche(buchungen);
                }
                return _SessionFactory.CreateSession().FuehreInTransaktionAus(db =>
                {
                    _BpagMapper.InitialisiereMapper(db);
                    try
                    {
                        return _Buche(buchungen);
                    }
                    finally
                    {
                        // Resetting the mapper to null keeps it from holding the session's data
                        // access after the transaction ends.
                        _BpagMapper.InitialisiereMapper(null);
                    }
                });
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                return new FehlerObjekt(ex.Message);
            }
        }

        private FehlerObjekt _Buche(IEnumerable<BuchungDispoEkKonditionen> buchungen)
        {
            foreach (var buchung in buchungen)
            {
                // A booking whose positions are null is skipped.
                foreach (var position in buchung.Positionen ?? new List<BuchungDispoEkKonditionenPosition>())
                {
                    _BpagMapper.AktualisiereEkKondition(buchung.Parameter, buchung, position);
                }
            }
            return new FehlerObjekt();
        }
    }
}
