namespace GlobaleDefinitionen
{
    /// <summary>
    /// Optionsnummern (Tabelle opti). Die Schaufenster-Definitionen halten die eigene Bezeichnung einer umbenannten
    /// Artikeleigenschaft; ihre Nummer ist 521 + die Artikeleigenschaft (Futter, 6: 527, wie SchaufensterArtikelExportMapper sie liest).
    /// </summary>
    public enum Optionen
    {
        SchaufensterDefinitionZehenform = 521 + Artikeleigenschaft.Form,
        SchaufensterDefinitionWeite = 521 + Artikeleigenschaft.Weite,
        SchaufensterDefinitionAbsatz = 521 + Artikeleigenschaft.Absatz,
        SchaufensterDefinitionFutter = 521 + Artikeleigenschaft.Futter,
        SchaufensterDefinitionSohle = 521 + Artikeleigenschaft.Sohle,
        BildInMerkmalsbearbeitung = 3320,
        MaxArtikelInDerÜbersicht = 3321
    }
}
