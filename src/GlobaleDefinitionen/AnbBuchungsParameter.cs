/*
 * Groups goods-receipt and reduction bookings with follow-up flags in one object. No constructor
 * fills the lists, so either may be null.
 */
using System.Collections.Generic;
using GlobaleDefinitionen.Buchungen;

namespace GlobaleDefinitionen
{
    /// <summary>Die Buchungen ausgewaehlter ANB-Positionen: Wareneingaenge und Dispo-Minus, danach ggf. die Erstverteilung.</summary>
    public class AnbBuchungsParameter
    {
        public IList<BuchungWareneingang> WeBuchungen { get; set; }
        public IList<BuchungDispoMinus> DispoMinusBuchungen { get; set; }
        public bool SaisonFortSchreiben { get; set; }
        public bool VerteilungDurchfuehren { get; set; }
        public int KeyVert { get; set; }
        public bool DruckeEtikett { get; set; }
    }
}
