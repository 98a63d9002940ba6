namespace GlobaleDefinitionen
{
    /// <summary>Welche Buchung eine <see cref="Buchungsmenge"/> ausloest.</summary>
    public enum VorgangAuswahl
    {
        /// <summary>
        /// Declaration order fixes the values 0, 1 and 2, so reordering changes them.
        /// </summary>
        Wareneingang,
        Dispoabgang,
        DisponiblitaetsMinusBuchung
    }
}
