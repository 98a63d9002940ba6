namespace GlobaleDefinitionen
{
    /// <summary>Die Zuordnungen (wezi) von Rechnungspositionen zu Wareneingangspositionen.</summary>
    public interface IWeziService : IImplementation<Wezi>
    {
    }
}
