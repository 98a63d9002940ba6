/*
 * Gives each state one integer and lets many spellings share it, so they compare equal: Gel,
 * Gelöscht and Deleted all equal Geloescht, 3. Because aliases share values, ToString on such a
 * value may return any of its names.
 */
namespace GlobaleDefinitionen
{
    /// <summary>Bearbeitungsstand eines Elements; Namen, die dasselbe meinen, teilen sich einen Wert.</summary>
    public enum ElementStatus
    {
        Unveraendert = 0,
        Unchanged = Unveraendert,
        KeineAenderung = Unveraendert,
        NichtVeraendert = Unveraendert,
        Original = Unveraendert,
        Normal = Unveraendert,
        Abgebildet = Unveraendert,
        UnveraendertGespeichert = Unveraendert,

        Neu = 1,
        NEU = Neu,
        New = Neu,
        NeuAngelegt = Neu,
        Angelegt = Neu,
        Hinzugefuegt = Neu,

        Geaendert = 2,
        Veraendert = Geaendert,
        Verändert = Geaendert,
        VERAENDERT = Geaendert,
        Ver = Geaendert,
        Changed = Geaendert,
        Modified = Geaendert,
        Modifiziert = Geaendert,
        Bearbeitet = Geaendert,

        Geloescht = 3,
        Gel = Geloescht,
        Gelöscht = Geloescht,
        Deleted = Geloescht,

        /// <summary>
        /// From here on, values 4 to 8 have one name each.
        /// </summary>
        Initialisiert = 4,
        LeereElement = 5,
        InBearbeitung = 6,
        Error = 7,
        Alle = 8
    }
}
