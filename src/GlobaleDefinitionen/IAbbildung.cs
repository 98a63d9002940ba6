namespace GlobaleDefinitionen
{
    /// <summary>Eine Abbildung eines Datensatzes mit ihrem Bearbeitungsstand.</summary>
    public interface IAbbildung
    {
        ElementStatus Status { get; set; }
    }
}
