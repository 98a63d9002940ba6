/*
 * Plain settable properties that carry what is entered once for booking several selected
 * positions; most of them have a property of the same name and type in
 * WareneingangBuchungsParameter.
 */
using System;

namespace GlobaleDefinitionen
{
    /// <summary>Die Eingaben zum Buchen der Wareneingaenge ausgewaehlter ANB-Positionen (der Name ist so geschrieben wie im Code).</summary>
    public class WareneingangsBuchnungsEinstellungen
    {
        /// <summary>
        /// Eingangsdatum is not nullable, unlike Rechnungsdatum and Valuta, so when it is never set
        /// it is DateTime.MinValue.
        /// </summary>
        public DateTime Eingangsdatum { get; set; }
        public string LieferscheinNr { get; set; }
        public string RechnungsNr { get; set; }
        public DateTime? Rechnungsdatum { get; set; }
        public DateTime? Valuta { get; set; }
        public string Beig { get; set; }
        public int KeyFiliAusgewaehlteFiliale { get; set; }
        public int KeyFiliUnverteilteMengen { get; set; }
        public int KeyVert { get; set; }
        public bool RestDisposStornieren { get; set; }
        public bool UvpAktivieren { get; set; }
        public bool AufAktuelleSaisonAendern { get; set; }
        public bool Direktdruck { get; set; }
        public bool VerteilungDurchfuehren { get; set; }
    }
}
