/*
 * Reads and writes import rows (brie) grouped by article key. Speichere assigns a generated key to
 * new rows before the inherited save. Two queries run through the inherited filter path with their
 * own SQL. The count method builds its WHERE clause with FilterWandler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Zeilen der Standardbridge-Importe (dbo.brie); eine neue Zeile ohne Schluessel bekommt den naechsten aus dbo.schl.
    /// Die Zeilen eines Artikels haben denselben brie_key_agru.
    /// </summary>
    public class BrieMapper : DatenMapper<Brie>, IBrieMapper
    {
        // Eine Hersteller-GTIN, die schon EAN eines Artikels ist (dbo.aean), bringt dessen Schluessel mit.
        private const string _SqlAeanGeprueft = "SELECT brie.*, aean_key_agru AS brie_key_agru FROM dbo.brie"
            + " LEFT JOIN dbo.aean ON aean_mandant = @Mandant AND aean_ean13 = brie_hersteller_gtin WHERE 1 = 1 " + PlatzhalterWhere + " ORDER BY brie_key_brie";

        /// <summary>
        /// The same PlatzhalterWhere appears twice. The inner part takes the top {0} article keys,
        /// highest first, under the filter. The outer part returns all rows of those articles that
        /// pass the filter again. Example: top 5 yields the rows of 5 articles.
        /// </summary>
        private const string _SqlZuVerarbeitendeArtikel = "SELECT * FROM dbo.brie WHERE brie_key_agru IN (SELECT brie_key_agru FROM dbo.brie WHERE 1 = 1 "
            + PlatzhalterWhere + " GROUP BY brie_key_agru ORDER BY brie_key_agru DESC LIMIT {0}) " + PlatzhalterWhere + " ORDER BY brie_key_agru DESC, brie_key_brie";

        public override FehlerObjekt Speichere(ServerParameter serverParameter, Brie element)
        {
            // Only new rows with key 0 get a generated key, so a preset key is kept.
            if (element != null && element.Status == ElementStatus.Neu && element.brie_key_brie == 0)
            {
                element.brie_key_brie = new SchluesselGeneratorBasis(DbZugriff).HoleSchluesselFuer(serverParameter, "brie");
            }
            return base.Speichere(serverParameter, element);
        }

        public ObservableCollection<Brie> ErmittleAeanGeprueftDatenAnhandKeyBrik(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            return _HoleAlleFuerFilter(serverParameter, filterkriterien, _SqlAeanGeprueft);
        }

        public ObservableCollection<Brie> ErmittleZuVerarbeitendeArtikelAnhandKeyBrik(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien, int top)
        {
            // top is formatted into the LIMIT placeholder {0}.
            return _HoleAlleFuerFilter(serverParameter, filterkriterien, string.Format(_SqlZuVerarbeitendeArtikel, top));
        }

        public int ErmittleAnzahlNochZuVerarbeitendeArtikel(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            _PruefeServerParameter(serverParameter);
            var wandler = new FilterWandler();
            // If the filter is empty, the condition is an empty string and no WHERE is added, so
            // all rows are counted.
            var bedingung = wandler.Wandle(filterkriterien);
            // Counts articles, which are distinct brie_key_agru values, rather than rows.
            return Convert.ToInt32(DbZugriff.HoleSkalar("SELECT COUNT(DISTINCT brie_key_agru) FROM dbo.brie"
                + (bedingung.Length == 0 ? string.Empty : " WHERE " + bedingung), wandler.Parameter));
        }
    }
}
