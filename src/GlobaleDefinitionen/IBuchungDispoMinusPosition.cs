namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse (PosRef) einer Dispo-minus-Buchung; Bestellnummer/LaufendeNummer nennen die offene Dispo, die storniert wird.</summary>
    public interface IBuchungDispoMinusPosition
    {
        byte PosRef { get; set; }
        int Menge { get; set; }
        int Bestellnummer { get; set; }
        int LaufendeNummer { get; set; }
        string Referenz { get; set; }
    }
}
