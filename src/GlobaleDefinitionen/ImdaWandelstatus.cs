namespace GlobaleDefinitionen
{
    /// <summary>Ergebnis des Wandelns der Daten eines imda-Satzes (die Zerleger fuer MDE setzen dieselben Werte als Zahl).</summary>
    public enum ImdaWandelstatus : byte
    {
        ImWandelstatusFehlerDatenNichtNutzbar = 1,
        ImWandelstatusFertigGewandelt = 9
    }
}
