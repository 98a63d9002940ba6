namespace GlobaleDefinitionen
{
    /// <summary>Der Stand einer Retourenposition beim Lieferanten (rvwp_status_lieferant): unter 3 nicht veroeffentlicht, ab Ohne (8) nicht mehr offen, 9 erledigt.</summary>
    public enum StatusLieferantEnum : byte
    {
        GedrucktNeu = 4,
        Ohne = 8,
        Erledigt = 9
    }
}
