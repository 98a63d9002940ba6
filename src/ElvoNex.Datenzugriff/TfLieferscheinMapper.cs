/*
 * Finds transfer delivery notes addressed to one branch, one row per note and article variant,
 * with summed total and open quantities. All three public lookups go through _Hole. _Hole stores
 * the barcode and branch key in fields, puts one of three conditions into the shared query and
 * runs it. _ErstelleParameterliste reads those fields, so they must be set before the query runs.
 * Each row fills both the delivery note and its Artikel from the same columns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Transferlieferscheine (lsbk mit ihren Groessen lsbp) an eine Filiale: nach Lieferscheinnummer, oder die noch offenen
    /// mit einem Artikel nach Artikelbarcode (aean) bzw. Lagerplatz (aaus_lagerplatz).
    /// </summary>
    public class TfLieferscheinMapper : DatenMapper<TfLieferschein>, ITfLieferscheinMapper
    {
        /// <summary>
        /// Marker in _SqlLieferscheine that _Hole replaces with exactly one condition constant.
        /// </summary>
        private const string _PlatzhalterBedingung = "<<PlatzhalterBedingung>>";

        private const string _SqlLieferscheine = @"
SELECT lsbk_nummer                AS Lieferscheinnummer,
       MIN(von.fili_kurz)         AS VonFiliale,
       SUM(lsbp_menge)            AS Menge,
       SUM(lsbp_menge_offen)      AS Offen,
       lsbp_key_agru              AS KeyAgru,
       lsbp_key_aaus              AS KeyAaus,
       agru_anr                   AS Artikelnummer,
       COALESCE(agru_bez, '')     AS Artikelbezeichnung,
       COALESCE(aaus_farbe, '')   AS Farbe,
       COALESCE(aaus_lagerplatz, '') AS Lagerplatz,
       COALESCE(lief_kurz, '')    AS Hersteller,
       aaus_bild_name             AS Bildname
  FROM dbo.lsbk WITH (NOLOCK)
  JOIN dbo.lsbp WITH (NOLOCK)
    ON lsbp_mandant  = lsbk_mandant
   AND lsbp_key_lsbk = lsbk_key_lsbk
  JOIN dbo.agru WITH (NOLOCK)
    ON agru_mandant  = lsbp_mandant
   AND agru_key_agru = lsbp_key_agru
  JOIN dbo.aaus WITH (NOLOCK)
    ON aaus_mandant  = lsbp_mandant
   AND aaus_key_agru = lsbp_key_agru
   AND aaus_key_aaus = lsbp_key_aaus
  LEFT JOIN dbo.lief WITH (NOLOCK)
    ON lief_mandant  = agru_mandant
   AND lief_key_lief = agru_key_lief
  LEFT JOIN dbo.fili von WITH (NOLOCK)
    ON von.fili_mandant  = lsbp_mandant
   AND von.fili_key_fili = lsbp_von_key_fili
 WHERE lsbk_mandant = @Mandant
   AND lsbp_an_key_fili = @KeyFili
   AND " + _PlatzhalterBedingung + @"
 GROUP BY lsbk_nummer, lsbp_key_agru, lsbp_key_aaus, agru_anr, agru_bez, aaus_farbe, aaus_lagerplatz, lief_kurz, aaus_bild_name
HAVING SUM(lsbp_menge_offen) > 0 OR lsbk_nummer = @Barcode
 ORDER BY lsbk_nummer";

        private const string _BedingungLieferschein = "lsbk_nummer = @Barcode";

        /// <summary>
        /// Matches a row when the barcode is one of the EANs stored for that row's article and
        /// variant.
        /// </summary>
        private const string _BedingungArtikel = @"EXISTS (SELECT 1 FROM dbo.aean WITH (NOLOCK)
                WHERE aean_mandant = lsbp_mandant AND aean_key_agru = lsbp_key_agru AND aean_key_aaus = lsbp_key_aaus AND aean_ean13 = @Barcode)";

        private const string _BedingungLagerplatz = "aaus_lagerplatz = @Barcode";

        /// <summary>
        /// Maps the article columns of the same row into TfLieferschein.Artikel.
        /// </summary>
        private readonly DatenMapper<EpArtikel> _ArtikelMapper = new DatenMapper<EpArtikel>();
        private string _Barcode;
        private int _KeyFili;

        public ObservableCollection<TfLieferschein> HoleLieferscheinUeberArtikel(ServerParameter serverParameter, string barcode, int keyFili)
        {
            return _Hole(serverParameter, _BedingungArtikel, barcode, keyFili);
        }

        public TfLieferschein HoleLieferscheinFuer(ServerParameter serverParameter, string lieferscheinbarcode, int keyFili)
        {
            // A note can return several rows, one per article variant. Only the first in
            // note-number order is returned, or the default when nothing matches.
            return _Hole(serverParameter, _BedingungLieferschein, lieferscheinbarcode, keyFili).FirstOrDefault();
        }

        public ObservableCollection<TfLieferschein> HoleLieferscheineUeberLagerplatz(ServerParameter serverParameter, string lagerplatzBarcode, int keyFili)
        {
            return _Hole(serverParameter, _BedingungLagerplatz, lagerplatzBarcode, keyFili);
        }

        /// <summary>Der Lieferschein mit seinem Artikel aus denselben Spalten.</summary>
        public override TfLieferschein ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            var lieferschein = base.ErzeugeDatenObjektAus(datensatz);
            lieferschein.Artikel = _ArtikelMapper.ErzeugeDatenObjektAus(datensatz);
            return lieferschein;
        }

        protected override Dictionary<string, object> _ErstelleParameterliste()
        {
            var parameter = base._ErstelleParameterliste();
            parameter["@Barcode"] = _Barcode;
            parameter["@KeyFili"] = _KeyFili;
            return parameter;
        }

        private ObservableCollection<TfLieferschein> _Hole(ServerParameter serverParameter, string bedingung, string barcode, int keyFili)
        {
            // A null barcode becomes an empty string, so @Barcode is not null in the query.
            _Barcode = barcode ?? string.Empty;
            _KeyFili = keyFili;
            // The filter list stays empty because the condition is written into the SQL text
            // instead.
            return _HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>(), _SqlLieferscheine.Replace(_PlatzhalterBedingung, bedingung));
        }
    }
}
