/*
 * Holds one article's Aaus values: the nullable date of the last goods receipt and whether
 * bookings exist.
 */
using System;
using ElvoNex;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class KennzahlenWerteAaus
    {
        public DateTime? LetzterWareneingang
        {
            get;
            set;
        }

        public bool ArtikelHatBuchungen
        {
            get;
            set;
        }
        

    }
}
