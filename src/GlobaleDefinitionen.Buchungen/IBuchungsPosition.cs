namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Eine Position einer Storno-Buchung: Menge der Groesse PosRef auf dem Satz Key.</summary>
    public interface IBuchungsPosition
    {
        decimal Menge { get; set; }
        byte PosRef { get; set; }
        /// <summary>
        /// What Key refers to depends on the booking. For receipt cancellations it is the wpag key.
        /// </summary>
        int Key { get; set; }
    }
}
