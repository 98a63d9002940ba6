namespace GlobaleDefinitionen
{
    /// <summary>
    /// Ein Bestandteil der Artikelnummer; der Wert ist das Element im Artikelnummernaufbau (arau_element, wie bei <see cref="Artikeleigenschaft"/>).
    /// Namen, die denselben Bestandteil meinen, teilen sich einen Wert: die Fedas-Warengruppe besteht aus Kategorie, Erlebnisbereich,
    /// Hauptgruppe und Untergruppe, die Warengruppe steht vorn in der Artikelnummer (PraefixKette), die Trenner sind die Sonderzeichen.
    /// </summary>
    public enum ArtikelNrBestandteilTyp
    {
        Farbe = 1,
        Material = 2,
        Form = 3,
        Weite = 4,
        Absatz = 5,
        Futter = 6,
        FutterSohle = Futter,
        Sohle = 7,
        Erlebnis = 8,
        Branche = 9,
        Fedas_Kategorie = 15,
        FedasGruppe = Fedas_Kategorie,
        Fedas_Erlebnisbereich = 16,
        FedasSachgruppe = Fedas_Erlebnisbereich,
        Fedas_Hauptgruppe = 17,
        FedasObjektart = Fedas_Hauptgruppe,
        Fedas_Untergruppe = 18,
        FedasObergruppe = Fedas_Untergruppe,
        Saison = 100,
        Warengruppe = 102,
        PraefixKette = Warengruppe,
        Jahreskennzeichen = 103,
        Laufende_Nr = 200,
        Bindestrich = 201,
        MinusTrenner = Bindestrich,
        Plus = 202,
        PlusTrenner = Plus,
        Unterstrich = 203,
        UnterstrichTrenner = Unterstrich,
        Punkt = 204,
        GlobusTrenner = Punkt
    }
}
