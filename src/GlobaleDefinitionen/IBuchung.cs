namespace GlobaleDefinitionen
{
    /// <summary>Eine Buchung, die ein Buchungsdienst ausfuehrt; sie traegt die Serverparameter ihres Aufrufs.</summary>
    public interface IBuchung
    {
        ServerParameter Parameter { get; set; }
    }
}
