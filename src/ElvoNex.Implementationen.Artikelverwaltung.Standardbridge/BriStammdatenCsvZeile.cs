/*
 * Holds one line of the Standardbridge CSV as plain text. Every column is a string property, and
 * this class does no conversion or validation. Two public fields carry the raw line and any parse
 * error alongside the column values.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Eine Zeile der Standardbridge-CSV-Datei: die Eigenschaften sind ihre 61 Spalten in ihrer Reihenfolge (CsvDateiZerleger);
    /// die Originalzeile und ein Fehler beim Zerlegen sind Felder, die der Importierer eintraegt.
    /// </summary>
    public class BriStammdatenCsvZeile
    {
        /// <summary>
        /// Raw line text. As a field rather than a property, Type.GetProperties does not return it
        /// together with the column properties.
        /// </summary>
        public string Originalzeile;
        /// <summary>
        /// Parse error text for this line; it is null when nothing has been recorded.
        /// </summary>
        public string Fehler;

        /// <summary>
        /// Columns start here. All values, numeric ones included, stay unparsed strings, so this
        /// class does not reject an empty or malformed number.
        /// </summary>
        public string Herstellernummer { get; set; }
        public string Herstellerbezeichnung { get; set; }
        public string HerstellerGln { get; set; }
        public string ArtikelNr { get; set; }
        public string HerstellerArtikelNr { get; set; }
        public string VedesArtikelNr { get; set; }
        public string Modell { get; set; }
        public string Groessengang { get; set; }
        /// <summary>
        /// Prices and the VAT rate are kept as text, so decimal separators stay exactly as they
        /// were in the file.
        /// </summary>
        public string EkBrutto { get; set; }
        public string EkNetto { get; set; }
        public string VkSoll { get; set; }
        public string VkRedu { get; set; }
        public string Uvp { get; set; }
        public string MwStSatz { get; set; }
        public string Warengruppe { get; set; }
        public string Bildname { get; set; }
        public string IdentNr { get; set; }
        public string Eingabegroesse { get; set; }
        public string Druckgroesse { get; set; }
        public string GroesseReihenfolge { get; set; }
        public string HerstellerGtin { get; set; }
        public string EtikettenBarcode { get; set; }
        public string Filiale { get; set; }
        public string Bestand { get; set; }
        /// <summary>
        /// WeiteNr through FarbeBez form eight Nr/Bez pairs, each with the number column first and
        /// its description column second.
        /// </summary>
        public string WeiteNr { get; set; }
        public string WeiteBezeichnung { get; set; }
        public string ErlebnisNr { get; set; }
        public string ErlebnisBez { get; set; }
        public string AbsatzNr { get; set; }
        public string AbsatzBez { get; set; }
        public string FormNr { get; set; }
        public string FormBez { get; set; }
        public string SohleNr { get; set; }
        public string SohleBez { get; set; }
        public string FutterNr { get; set; }
        public string FutterBez { get; set; }
        public string MaterialNr { get; set; }
        public string MaterialBez { get; set; }
        public string FarbeNr { get; set; }
        public string FarbeBez { get; set; }
        public string Saisonname { get; set; }
        public string OriginalFarbbez { get; set; }
        public string OriginalMaterialBez { get; set; }
        /// <summary>
        /// Three more Nr/Bez pairs follow: Handelsmarke, Sortimentskennzeichen and
        /// Konditionengruppe.
        /// </summary>
        public string HandelsmarkeNr { get; set; }
        public string HandelsmarkeBez { get; set; }
        public string SortimentskennzeichenNr { get; set; }
        public string SortimentskennzeichenBez { get; set; }
        public string KonditionengruppeNr { get; set; }
        public string KonditionengruppeBez { get; set; }
        /// <summary>
        /// Flag and amount columns such as Festpreis, KeinEtikett and Mindestbestellmenge are
        /// strings too, so whoever reads the row must interpret their text.
        /// </summary>
        public string Festpreis { get; set; }
        public string KeinEtikett { get; set; }
        public string Sortiert { get; set; }
        public string Mindestbestellwert { get; set; }
        public string Mindestbestellmenge { get; set; }
        public string EkAbwicklung { get; set; }
        public string Shoptext { get; set; }
        public string Onlineartikel { get; set; }
        public string Etikettentyp { get; set; }
        public string Werbemittel { get; set; }
        public string Services { get; set; }
        public string Bemerkungsfeld { get; set; }
    }
}
