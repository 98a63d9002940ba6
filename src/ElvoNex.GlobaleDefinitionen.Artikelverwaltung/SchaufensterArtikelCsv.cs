/*
 * One row of the Schaufenster CSV, with no serialization attributes; every field but Bilder has a
 * field of the same name in SchaufensterArtikelExport.
 */
namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Eine Zeile der Schaufenster-CSV, wie der Shop sie liest.</summary>
    public class SchaufensterArtikelCsv
    {
        public string Identnummer { get; set; }
        public string Artikelnummer { get; set; }
        public string Artikelname { get; set; }
        public string Marke { get; set; }
        public string Farbe { get; set; }
        public string Groesse { get; set; }
        public string Ean { get; set; }
        /// <summary>
        /// Bestand is decimal here as in the export row, whose GesamtBestand totals are int.
        /// </summary>
        public decimal Bestand { get; set; }
        public decimal Preis { get; set; }
        public decimal ReduzierterPreis { get; set; }
        public string Waehrung { get; set; }
        public decimal EkNetto { get; set; }
        public decimal Steuersatz { get; set; }
        public string Kategorien { get; set; }
        public string Material { get; set; }
        public string Innenmaterial { get; set; }
        public string Weite { get; set; }
        public string Absatz { get; set; }
        public string Form { get; set; }
        public string Sohle { get; set; }
        public string Onlineshopbeschreibung { get; set; }
        /// <summary>
        /// Bilder has no counterpart in SchaufensterArtikelExport, which has AnzahlBilder, BildId
        /// and UrlBild instead.
        /// </summary>
        public string Bilder { get; set; }
        public string Marktplaetze { get; set; }
        public string Marktplatzpreise { get; set; }
    }
}
