/*
 * Provides the base for dispatch bookings. The list overload either opens its own session
 * transaction or runs in a given data access. It binds the shared mapper to that access and lets
 * the derived class book each entry through _Buche. Errors of all entries are collected in one
 * FehlerObjekt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Bucht eine Liste von Dispobuchungen: ohne Datenzugriff in einer eigenen Transaktion, die bei einem Fehler zurueckgerollt
    /// wird, sonst im uebergebenen; was eine einzelne Buchung tut, sagt die abgeleitete Klasse.
    /// </summary>
    public abstract class DispoBuchungImplementationBasis<TBuchung> where TBuchung : class, IBuchung
    {
        protected readonly IDispoBuchungMapper _Mapper;
        private readonly IDbSessionFactory _SessionFactory;

        protected DispoBuchungImplementationBasis(IDispoBuchungMapper mapper, IDbSessionFactory sessionFactory)
        {
            _Mapper = mapper;
            _SessionFactory = sessionFactory;
        }

        public FehlerObjekt Buche(IList<TBuchung> buchungen)
        {
            try
            {
                // The inner overload catches its own exceptions, so this catch only sees failures
                // of the session or the transaction itself.
                return _SessionFactory.CreateSession().FuehreInTransaktionAus(dbZugriff => Buche(buchungen, dbZugriff));
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, _BenutzerAus(buchungen), "IPOS");
                return new FehlerObjekt(ex.Message);
            }
        }

        public FehlerObjekt Buche(IList<TBuchung> buchungen, IDbZugriff dbZugriff)
        {
            var fehler = new FehlerObjekt();
            try
            {
                _Mapper.InitialisiereMapper(dbZugriff);
                // A null list books nothing. An exception ends the loop, and its message joins the
                // errors collected so far.
                foreach (var buchung in buchungen ?? new List<TBuchung>())
                {
                    fehler.AddRange(_Buche(buchung));
                }
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, _BenutzerAus(buchungen), "IPOS");
                fehler.Add(ex.Message);
            }
            return fehler;
        }

        protected abstract FehlerObjekt _Buche(TBuchung buchung);

        /// <summary>
        /// Takes the user of the first booking that has parameters, or an empty string.
        /// </summary>
        private static string _BenutzerAus(IList<TBuchung> buchungen)
        {
            var buchung = buchungen == null ? null : buchungen.FirstOrDefault(x => x != null && x.Parameter != null);
            return buchung == null ? string.Empty : buchung.Parameter.UserId;
        }
    }
}
