namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Menge und Preise einer Groesse (PosRef) in einer Filiale; Menge &lt; 0 ist ein Storno des Wareneingangs (wpag KeyWpag).</summary>
    public interface IBuchungWareneingangPosition
    {
        int KeyFili { get; set; }
        byte PosRef { get; set; }
        int BestNr { get; set; }
        int LfdNr { get; set; }
        int? KeyFiliBst { get; set; }
        /// <summary>
        /// Decimal, not int. A value below zero turns the position into a cancellation of wpag
        /// KeyWpag.
        /// </summary>
        decimal Menge { get; set; }
        decimal EkNetto { get; set; }
        decimal EkBrutto { get; set; }
        decimal VkAkt { get; set; }
        decimal VkSoll { get; set; }
        decimal EkKosten { get; set; }
        int KeyDadk { get; set; }
        int KeyDadp { get; set; }
        int KeyWpag { get; set; }
        int? KeyVert { get; set; }
        int KeyAkez { get; set; }
    }
}
