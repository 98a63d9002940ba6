namespace GlobaleDefinitionen
{
    /// <summary>Ausgang eines Ergebnisses: Fehler ist der unerwartete (FatalFehlerhaft).</summary>
    public enum ErgebnisStatusEnum
    {
        Erfolg = 0,
        Fehlschlag = 1,
        Fehler = 2
    }
}
