namespace GlobaleDefinitionen
{
    /// <summary>Eine Position der Rechnungskontrolle mit Sortimentstext ("Groesse::Menge;;Offen@@...").</summary>
    public interface IInvPositionsBasis
    {
        string Sortiment { get; set; }

        string RibbonSortiment { get; set; }
    }
}
