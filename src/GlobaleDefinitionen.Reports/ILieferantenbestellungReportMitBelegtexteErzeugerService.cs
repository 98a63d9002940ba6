namespace GlobaleDefinitionen.Reports
{
    /// <summary>Der Report der Lieferantenbestellung (Bestellbrief) mit Belegtexten.</summary>
    public interface ILieferantenbestellungReportMitBelegtexteErzeugerService : IReportErzeugerService
    {
    }
}
