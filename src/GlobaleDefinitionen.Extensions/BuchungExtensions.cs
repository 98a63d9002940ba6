/*
 * Copies the three print flags onto every plus and minus dispo booking in the list. Bookings of
 * any other type are left unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace GlobaleDefinitionen.Extensions
{
    public static class BuchungExtensions
    {
        /// <summary>Setzt an den Dispobuchungen (plus und minus) der Liste, was zu ihnen gedruckt wird.</summary>
        public static void SetzeDruckVorgaben(this IEnumerable<IBuchung> buchungen, bool karteikarte, bool lieferschein, bool etikett)
        {
            // The list is walked twice, once per booking type, so a lazily built sequence runs its
            // source twice.
            foreach (var buchung in buchungen.OfType<BuchungDispoPlus>())
            {
                buchung.DruckeKarteiKarte = karteikarte;
                buchung.DruckeLieferschein = lieferschein;
                buchung.DruckeEtikett = etikett;
            }
            foreach (var buchung in buchungen.OfType<BuchungDispoMinus>())
            {
                buchung.DruckeKarteiKarte = karteikarte;
                buchung.DruckeLieferschein = lieferschein;
                buchung.DruckeEtikett = etikett;
            }
        }
    }
}
