/*
 * Returns the next delivery date of an article variant from the Bpag service; when the service
 * finds none, it falls back to a date one week ahead. InitialisiereLieferterminErmittler passes
 * the database access on to the service.
 */
using System;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public class LieferterminErmittler : ILieferterminErmittler
    {
        private readonly IBpagService _BpagService;

        public LieferterminErmittler()
            : this(new BpagImplementation())
        {

        }

        public LieferterminErmittler(IBpagService bpagService)
        {
            _BpagService = bpagService;
        }

        public void InitialisiereLieferterminErmittler(IDbZugriff dbZugriff)
        {
            _BpagService.InitialisiereImplementation(dbZugriff);
        }

        public DateTime ErmittleNaechstenLiefertermin(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            DateTime? liefertermin = _BpagService.ErmittleNaechstenLieferterminFuer(parameter, keyAgru, keyAaus);

            if (liefertermin == null)
            {
                return _ErmittleNeuenLiefertermin();
            }
            else
            {
                // The date is not null here, so GetValueOrDefault just unwraps it.
                return liefertermin.GetValueOrDefault();
            }
        }

        private DateTime _ErmittleNeuenLiefertermin()
        {
            // DateTime.Today has no time of day, so the fallback is midnight seven days from
            // today.
            return DateTime.Today.AddDays(7);
        }
    }
}
