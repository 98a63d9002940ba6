namespace GlobaleDefinitionen
{
    /// <summary>Eine Abbildung eines Datensatzes: ihr Bearbeitungsstand, ihr Schluesselwert und ihre Bezeichnung.</summary>
    public interface IAbbildung
    {
        ElementStatus Status { get; set; }
        string Key { get; }
        string Bezeichnung { get; }
    }
}
