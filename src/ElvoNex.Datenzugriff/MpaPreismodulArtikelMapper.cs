/*
 * Reads the positions of one marketplace price campaign, either paged or for one article, and also
 * a single totals row. The columns beyond mpap.* come from the list settings: _ErmittleSpalten
 * maps each Ferg reference to a field name through MppaListenDefinitionen and appends it to the
 * select list before the shared FROM part. Sorting, offset and limit are pasted into the SQL text,
 * while the campaign and article keys go through filter criteria.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Auswertung.Listen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Positionen einer Marktplatzpreis-Aktion (dbo.mpap) mit Artikel-, Ausfuehrungs- und Marktplatzdaten. Welche Spalten
    /// neben denen von mpap kommen, sagen die Listeneinstellungen (ferg) ueber die MppaListenDefinitionen. Die Summen gelten
    /// fuer die nicht weggefallenen Positionen, mengengewichtet mit dem Bestand.
    /// </summary>
    public class MpaPreismodulArtikelMapper : DatenMapper<MpaPreismodulArtikel>, IMpaPreismodulArtikelMapper
    {
        private const string _SqlFrom = @"
  FROM dbo.mpap
  JOIN dbo.agru ON agru_mandant = mpap_mandant AND agru_key_agru = mpap_key_agru
  JOIN dbo.aaus ON aaus_mandant = mpap_mandant AND aaus_key_agru = mpap_key_agru AND aaus_key_aaus = mpap_key_aaus
  JOIN dbo.mapl ON mapl_key_mapl = mpap_key_mapl
 WHERE mpap_mandant = @Mandant ";

        /// <summary>
        /// Amounts are weighted with mpap_bestand: vk_akt 10 with bestand 2 and vk_akt 20 with
        /// bestand 1 give 40. With EK 5 with bestand 2 and 10 with bestand 1, the cost sum is 20,
        /// so the kalkulation is 2.00. A missing new price counts as the current one, NULLIF turns
        /// a zero cost sum into NULL instead of a division error, and the two percentages are plain
        /// averages.
        /// </summary>
        private const string _SqlSumme = @"
SELECT MAX(mpap_key_mpak) AS mpap_key_mpak, SUM(mpap_bestand) AS mpap_bestand,
       SUM(mpap_ek_brutto * mpap_bestand) AS mpap_ek_brutto, SUM(mpap_ek_netto * mpap_bestand) AS mpap_ek_netto,
       SUM(mpap_vk_akt * mpap_bestand) AS mpap_vk_akt, SUM(COALESCE(mpap_vk_neu, mpap_vk_akt) * mpap_bestand) AS mpap_vk_neu,
       ROUND(SUM(mpap_vk_akt * mpap_bestand) / NULLIF(SUM(<<Ek>> * mpap_bestand), 0), 2) AS mpap_kalkulation,
       ROUND(SUM(COALESCE(mpap_vk_neu, mpap_vk_akt) * mpap_bestand) / NULLIF(SUM(<<Ek>> * mpap_bestand), 0), 2) AS mpap_neu_kalkulation,
       ROUND(AVG(mpap_aq_prozent), 2) AS mpap_aq_prozent, ROUND(AVG(mpap_prof_prozent), 2) AS mpap_prof_prozent
  FROM dbo.mpap
 WHERE mpap_mandant = @Mandant AND mpap_weggefallen_am IS NULL ";

        public ObservableCollection<MpaPreismodulArtikel> HoleMpaPreismodulArtikelFuer(ServerParameter serverParameter, IList<Ferg> fergliste, string sortierung, int keyMpak, int zeilenUeberspringen, int zeilenAnzeigen, bool bildnameHinzufuegen)
        {
            var spalten = _ErmittleSpalten(fergliste, bildnameHinzufuegen);
            // sortierung is inserted as given after the WHERE placeholder; zeilenUeberspringen 50
            // and zeilenAnzeigen 25 return rows 51 to 75 in that order.
            return _HoleAlleFuerFilter(serverParameter, _Filter("mpap_key_mpak", keyMpak),
                "SELECT mpap.*" + spalten + _SqlFrom + PlatzhalterWhere + " " + sortierung
                + " OFFSET " + zeilenUeberspringen.ToString(CultureInfo.InvariantCulture) + " LIMIT " + zeilenAnzeigen.ToString(CultureInfo.InvariantCulture));
        }

        public ObservableCollection<MpaPreismodulArtikel> HoleMpaPreismodulArtikelFuer(ServerParameter serverParameter, IList<Ferg> fergliste, string sortierung, int keyMpak, int keyAgru)
        {
            var filter = _Filter("mpap_key_mpak", keyMpak);
            filter.AddRange(_Filter("mpap_key_agru", keyAgru));
            return _HoleAlleFuerFilter(serverParameter, filter, "SELECT mpap.*" + _ErmittleSpalten(fergliste, false) + _SqlFrom + PlatzhalterWhere + " " + sortierung);
        }

        public ObservableCollection<MpaPreismodulArtikel> HolePreismodulArtikelSumme(ServerParameter serverParameter, int keyMpak, KalkulationsBerechnungsart kalkulationsBerechnungsart)
        {
            // Netto uses the net purchase price as the cost base for both calculations; any other
            // value uses the gross price.
            var ek = kalkulationsBerechnungsart == KalkulationsBerechnungsart.Netto ? "mpap_ek_netto" : "mpap_ek_brutto";
            return _HoleAlleFuerFilter(serverParameter, _Filter("mpap_key_mpak", keyMpak), _SqlSumme.Replace("<<Ek>>", ek) + PlatzhalterWhere);
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // Every list reference known to MppaListenDefinitionen is used, so the default
            // statement selects all extra columns.
            var alle = new MppaListenDefinitionen().Keys.Select(x => new Ferg { ferg_listenreferenz = (short)x }).ToList();
            _SqlSelectAlle = "SELECT mpap.*" + _ErmittleSpalten(alle, false) + _SqlFrom + PlatzhalterWhere + " ORDER BY agru_anr";
        }

        private static string _ErmittleSpalten(IEnumerable<Ferg> fergliste, bool bildnameHinzufuegen)
        {
            var definitionen = new MppaListenDefinitionen();
            // References without a definition are ignored, mpap_ fields are already in mpap.*, and
            // B: fields are left out. For example, agru_anr, mpap_bestand and agru_anr again give
            // ", agru_anr", and no fields give an empty string.
            var felder = fergliste.Where(x => definitionen.ContainsKey(x.ferg_listenreferenz))
                                  .Select(x => definitionen[x.ferg_listenreferenz].Feldname)
                                  .Where(x => !x.StartsWith("mpap_") && !x.StartsWith("B:"))
                                  .ToList();
            if (bildnameHinzufuegen)
            {
                felder.Add("aaus_bild_name");
            }
            return string.Concat(felder.Distinct().Select(x => ", " + x));
        }

        private static List<Filterkriterium> _Filter(string feld, int wert)
        {
            return Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, feld, wert);
        }
    }
}
