/*
 * Lists the error numbers a Fehler can carry. Ergebnis.FatalFehlerhaft tests for
 * UnerwarteterFehler.
 */
namespace GlobaleDefinitionen
{
    public enum FehlerNummer
    {
        /// <summary>
        /// Only Kein has an explicit value; the rest count up by position (Unbekannt 1,
        /// UnerwarteterFehler 6), so inserting a member shifts every later value.
        /// FehlerObjekt(FehlerNummer) uses the member name as message text.
        /// </summary>
        Kein = 0,
        Unbekannt,
        NichtspezifischerFehler,
        AllgemeinerServerFehler,
        AllgemeinerSystemfehler,
        SchwererFehler,
        UnerwarteterFehler,
        Programmfehler,
        Datenbankfehler,
        SpeichernFehlgeschlagen,
        KeinePositionGefunden,
        PositionenDurch2TeArbeiterGebucht,
        ReplikationEpFehlgeschlagen,
        BkorProblemNichtUnterstuetzt,
        SystemEnumBaueExceptionMessage,
        EintrittsdatumBereitsVorhanden,
        KeinedatenVorhanden,
        MaximaleAnzahlSaetzeErreicht
    }
}
