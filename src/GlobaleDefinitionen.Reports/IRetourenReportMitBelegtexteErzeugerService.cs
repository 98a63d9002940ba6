namespace GlobaleDefinitionen.Reports
{
    /// <summary>Die Reports der Retouren (Retourenbeleg, Kundenanschreiben) mit Belegtexten.</summary>
    public interface IRetourenReportMitBelegtexteErzeugerService : IReportErzeugerService
    {
    }
}
