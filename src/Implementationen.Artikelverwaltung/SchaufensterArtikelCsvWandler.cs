/*
 * Maps each Schaufenster export row one to one onto a CSV row and keeps the input order.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Tools.CsvExport;

namespace Implementationen.Artikelverwaltung
{
    /// <summary>Wandelt die Exportzeilen in Zeilen der Schaufenster-CSV; Schuhe.de ist ein Marktplatz, darum ohne Marktplatzpreise.</summary>
    public class SchaufensterArtikelCsvWandler : ICsvWandler<SchaufensterArtikelExport, SchaufensterArtikelCsv>
    {
        /// <summary>
        /// Each source row yields exactly one CSV row, and an empty source yields an empty list;
        /// ToList materialises the result, so the source is enumerated only once.
        /// </summary>
        public IList<SchaufensterArtikelCsv> Wandle(IEnumerable<SchaufensterArtikelExport> quelle)
        {
            return quelle.Select(_ErstelleZeile).ToList();
        }

        /// <summary>
        /// This method is virtual, so a derived converter can change single columns. Every value is
        /// copied unchanged, and the only renamed field is UrlBild, which fills the Bilder column.
        /// </summary>
        protected virtual SchaufensterArtikelCsv _ErstelleZeile(SchaufensterArtikelExport artikel)
        {
            return new SchaufensterArtikelCsv
            {
                Identnummer = artikel.Identnummer,
                Artikelnummer = artikel.Artikelnummer,
                Artikelname = artikel.Artikelname,
                Marke = artikel.Marke,
                Farbe = artikel.Farbe,
                Groesse = artikel.Groesse,
                Ean = artikel.Ean,
                Bestand = artikel.Bestand,
                Preis = artikel.Preis,
                ReduzierterPreis = artikel.ReduzierterPreis,
                Waehrung = artikel.Waehrung,
                EkNetto = artikel.EkNetto,
                Steuersatz = artikel.Steuersatz,
                Kategorien = artikel.Kategorien,
                Material = artikel.Material,
                Innenmaterial = artikel.Innenmaterial,
                Weite = artikel.Weite,
                Absatz = artikel.Absatz,
                Form = artikel.Form,
                Sohle = artikel.Sohle,
                Onlineshopbeschreibung = artikel.Onlineshopbeschreibung,
                Bilder = artikel.UrlBild,
                Marktplaetze = artikel.Marktplaetze
            };
        }
    }
}
