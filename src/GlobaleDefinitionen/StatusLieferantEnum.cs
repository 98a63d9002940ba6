namespace GlobaleDefinitionen
{
    /// <summary>Der Status einer Retoure beim Lieferanten (rvwp_status_lieferant): 3 festgelegt, bis 8 offen beim Lieferanten, 9 erledigt.</summary>
    public enum StatusLieferantEnum : byte
    {
        Ohne = 0,
        GedrucktNeu = 4,
        Erledigt = 9
    }
}
