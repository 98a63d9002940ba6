namespace GlobaleDefinitionen
{
    /// <summary>Der Stand einer Retourenposition beim Kunden (rvwp_status_kunde); 9 erledigt wie beim Lieferanten.</summary>
    public enum StatusKundeEnum : byte
    {
        Erledigt = 9
    }
}
