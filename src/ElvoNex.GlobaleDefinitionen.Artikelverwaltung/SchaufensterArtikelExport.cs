/*
 * Carries one export row as a WCF data contract, in which only properties marked DataMember are
 * serialized. The same object also implements IExportArtikelFuerBildKopierer, so it can be handed
 * to the image copier as it is. Marketplace data comes in two forms: the combined strings
 * Marktplaetze and Marktplatzpreise, and one flag per channel.
 */
using System.Runtime.Serialization;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Interfaces;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>
    /// Eine Zeile des Schaufenster-Exports: ein Artikel in einer Groesse mit Bestand, Preisen, Eigenschaften und Marktplaetzen,
    /// so wie SchaufensterArtikelExportMapper sie liest.
    /// </summary>
    [DataContract]
    public class SchaufensterArtikelExport : IExportArtikelFuerBildKopierer
    {
        /// <summary>
        /// Identnummer is text and independent of IdentNr below; nothing in this class keeps the
        /// two equal.
        /// </summary>
        [DataMember] public string Identnummer { get; set; }
        [DataMember] public string Artikelnummer { get; set; }
        /// <summary>
        /// IdentNr, KeyAgru, KeyAaus and AnzahlBilder implement IExportArtikelFuerBildKopierer, so
        /// IdentNr and KeyAgru must stay int and KeyAaus and AnzahlBilder byte; the setters are
        /// extra to the interface's getters.
        /// </summary>
        [DataMember] public int IdentNr { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        /// <summary>
        /// A byte, so at most 255 pictures can be counted per row.
        /// </summary>
        [DataMember] public byte AnzahlBilder { get; set; }
        [DataMember] public string Herstellerartikelnummer { get; set; }
        [DataMember] public string Artikelname { get; set; }
        /// <summary>
        /// Bestand is decimal while GesamtBestand, GesamtBestandOnline and
        /// GesamtBestandMarktplaetze below are int, so those totals hold whole counts only.
        /// </summary>
        [DataMember] public decimal Bestand { get; set; }
        [DataMember] public string Farbe { get; set; }
        [DataMember] public string FarbeSuche1 { get; set; }
        [DataMember] public string HerstellerFarbbezeichnung { get; set; }
        /// <summary>
        /// Groessengang, Groesse and DruckGroesse are three separate texts; the class does not
        /// derive one from another.
        /// </summary>
        [DataMember] public string Groessengang { get; set; }
        [DataMember] public string Groesse { get; set; }
        [DataMember] public string DruckGroesse { get; set; }
        [DataMember] public string Marke { get; set; }
        [DataMember] public string Saison { get; set; }
        /// <summary>
        /// EAN, GLNs and barcode content are strings, so leading zeros survive serialization.
        /// </summary>
        [DataMember] public string Ean { get; set; }
        [DataMember] public string Waehrung { get; set; }
        /// <summary>
        /// Prices are decimal, which keeps exact cent values; Aktionspreis below is nullable, so a
        /// missing promotion price stays distinct from 0.
        /// </summary>
        [DataMember] public decimal Preis { get; set; }
        [DataMember] public decimal ReduzierterPreis { get; set; }
        [DataMember] public decimal GrundPreis { get; set; }
        [DataMember] public decimal EkNetto { get; set; }
        [DataMember] public decimal EkBrutto { get; set; }
        [DataMember] public string Kategorien { get; set; }
        [DataMember] public decimal Steuersatz { get; set; }
        /// <summary>
        /// Groessenindex is a byte, the same type as the size indexes (pos_ref) in MinMaxIndex.
        /// </summary>
        [DataMember] public byte Groessenindex { get; set; }
        [DataMember] public string FilialGln { get; set; }
        [DataMember] public string HerstellerGln { get; set; }
        [DataMember] public string Weite { get; set; }
        [DataMember] public string Absatz { get; set; }
        [DataMember] public string Form { get; set; }
        [DataMember] public string Material { get; set; }
        [DataMember] public string Innenmaterial { get; set; }
        [DataMember] public string Sohle { get; set; }
        [DataMember] public string Onlineshopbeschreibung { get; set; }
        /// <summary>
        /// BildId may be null, and the contract carries it as null rather than 0.
        /// </summary>
        [DataMember] public decimal? BildId { get; set; }
        [DataMember] public string Barcodeinhalt { get; set; }
        [DataMember] public string Zugabetext { get; set; }
        [DataMember] public string Fedas { get; set; }
        [DataMember] public string Warengruppe { get; set; }
        [DataMember] public string WarengruppeBez { get; set; }
        [DataMember] public string Wasserschutz { get; set; }
        [DataMember] public string Hoehe { get; set; }
        [DataMember] public string Breite { get; set; }
        [DataMember] public string Tiefe { get; set; }
        [DataMember] public string OnlinekategorieNr { get; set; }
        [DataMember] public string OnlinekategorieName { get; set; }
        [DataMember] public string Anlass { get; set; }
        [DataMember] public string Obermaterial { get; set; }
        [DataMember] public bool Wechselfussbett { get; set; }
        [DataMember] public bool Wasserdicht { get; set; }
        [DataMember] public decimal? Aktionspreis { get; set; }
        [DataMember] public string Lagerplatz { get; set; }
        [DataMember] public string Verschluss { get; set; }
        [DataMember] public int GesamtBestand { get; set; }
        [DataMember] public string EtikettengroesseUs { get; set; }
        [DataMember] public string EtikettengroesseUk { get; set; }
        [DataMember] public string EtikettengroesseEu { get; set; }
        [DataMember] public int GesamtBestandOnline { get; set; }
        [DataMember] public int GesamtBestandMarktplaetze { get; set; }
        [DataMember] public string NachProduktionsland { get; set; }
        [DataMember] public string NachMarke { get; set; }
        [DataMember] public string NachProdukt { get; set; }
        [DataMember] public string NachVerpackung { get; set; }
        [DataMember] public string NachEnergie { get; set; }
        [DataMember] public string Services { get; set; }
        [DataMember] public bool Grosshandel { get; set; }
        /// <summary>
        /// Lieferzeit and BestandDemo are short, which limits them to -32768 to 32767.
        /// </summary>
        [DataMember] public short Lieferzeit { get; set; }
        [DataMember] public string Versandkostenart { get; set; }
        [DataMember] public short BestandDemo { get; set; }
        [DataMember] public bool LookOfTheWeek { get; set; }
        [DataMember] public bool Werbeartikel { get; set; }
        [DataMember] public bool Sortiert { get; set; }
        [DataMember] public string Ursprungsland { get; set; }
        /// <summary>
        /// Marktplaetze holds the channels as one string next to the single flags below; the class
        /// keeps no link between the two forms.
        /// </summary>
        [DataMember] public string Marktplaetze { get; set; }
        /// <summary>
        /// One bool per sales channel, each its own DataMember, so a further channel means a
        /// further property here.
        /// </summary>
        [DataMember] public bool SchuheDe { get; set; }
        [DataMember] public bool OneBut { get; set; }
        [DataMember] public bool AboutYou { get; set; }
        [DataMember] public bool Amazon { get; set; }
        [DataMember] public bool Prime { get; set; }
        [DataMember] public bool Check24 { get; set; }
        [DataMember] public bool Dsl { get; set; }
        [DataMember] public bool Ebay { get; set; }
        [DataMember] public bool EbayPlus { get; set; }
        [DataMember] public bool Gaxsys { get; set; }
        [DataMember] public bool Goertz { get; set; }
        [DataMember] public bool Hood { get; set; }
        [DataMember] public bool Klingel { get; set; }
        [DataMember] public bool Legero { get; set; }
        [DataMember] public bool Mirapodo { get; set; }
        [DataMember] public bool Otto { get; set; }
        [DataMember] public bool Real { get; set; }
        [DataMember] public bool Spartoo { get; set; }
        [DataMember] public bool Tamaris { get; set; }
        [DataMember] public bool Vedes { get; set; }
        [DataMember] public bool Yatego { get; set; }
        [DataMember] public bool Zalando { get; set; }
        [DataMember] public bool Ku13 { get; set; }
        [DataMember] public bool Onlinefiliale { get; set; }
        [DataMember] public bool Pos { get; set; }
        /// <summary>
        /// Marktplatzpreise is a single string like Marktplaetze; its inner format is not set by
        /// this class.
        /// </summary>
        [DataMember] public string Marktplatzpreise { get; set; }
        /// <summary>
        /// UrlBild is separate from BildId, and either may be set without the other.
        /// </summary>
        [DataMember] public string UrlBild { get; set; }
    }
}
