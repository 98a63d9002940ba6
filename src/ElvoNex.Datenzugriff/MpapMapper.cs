/*
 * Keeps the positions of marketplace price actions in dbo.mpap current with set-based PostgreSQL
 * statements, most of them scoped by mandant, action and an optional article group through
 * _SqlPosition. SpeichereNeuePositionen adds the missing article, execution and marketplace rows
 * and marks rows that are no longer hit. AktualisierePositionspreise then copies today's VK, EK
 * and marketplace price into each row. The stored fields, sell-through rate and profitability read
 * those copied columns, so they must run after the prices. The delete by AQ and profitability
 * bounds reads the rates, so it must run after them. The remaining methods set, clear or query the
 * new price mpap_vk_neu and its calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Positionen der Marktplatzpreis-Aktionen (dbo.mpap): je Aktion eine Zeile je Artikelausfuehrung und Marktplatz.
    /// mpap_key_mpap ist je Mandant eindeutig. VK akt. ist der heute gueltige Filial-0-Preis aus arvk (reduziert, wenn nicht 0, vor Soll),
    /// EK der heute gueltige aus arek, vk_mp der heute gueltige Marktplatzpreis aus mppr. Die Kalkulation ist VK durch EK;
    /// welcher EK, sagt Option 26 (1: netto, sonst brutto). Bestand, AQ (verkauft·100/(verkauft+Bestand)) und Profitabilitaet
    /// ((VK akt. − EK)·verkauft·100/(EK·(verkauft+Bestand))) kommen aus abes, auf die Filialen des Filters beschraenkt.
    /// </summary>
    public class MpapMapper : DatenMapper<Mpap>, IMpapMapper
    {
        private const string _SqlPosition = " WHERE mpap_mandant = @Mandant AND mpap_key_mpak = @KeyMpak AND (@KeyAgru::int IS NULL OR mpap_key_agru = @KeyAgru)";

        /// <summary>
        /// Reads the mandant-wide option row, the one with an empty opti_userid. A missing row
        /// counts as '0' and selects the gross EK. The fragment is inlined wherever a calculation
        /// divides by the EK, so the stored calculation, the profitability and the single-article
        /// price all use the same EK column.
        /// </summary>
        private const string _SqlEkNachOption = "CASE WHEN COALESCE((SELECT opti_wert FROM dbo.opti WHERE opti_mandant = @Mandant AND opti_option = 26 AND opti_userid = ''), '0') = '1' THEN mpap_ek_netto ELSE mpap_ek_brutto END";

        /// <summary>
        /// Correlated FROM/WHERE that ties abes rows to the mpap row being updated. Each user
        /// appends &lt;&lt;AbesFili&gt;&gt; directly after it, so a branch filter must begin with
        /// AND.
        /// </summary>
        private const string _SqlAbes = " FROM dbo.abes WHERE abes_mandant = mpap_mandant AND abes_key_agru = mpap_key_agru AND abes_key_aaus = mpap_key_aaus ";

        /// <summary>
        /// The treffer CTE pairs every non-deleted article group and its executions with every
        /// marketplace through the cross join. It can then be narrowed by the ampl join, the stock
        /// condition and free filter text; &lt;&lt;Where&gt;&gt; follows a condition directly, so
        /// that text must start with AND. The weggefallen CTE clears the mark on rows still hit and
        /// stamps rows no longer hit, keeping an existing stamp. All parts read the same snapshot,
        /// so the UPDATE only touches rows that existed before and the INSERT only adds rows that
        /// were absent. New keys continue the mandant-wide maximum in hit order: with maximum 40
        /// and three new hits, the keys are 41, 42 and 43.
        /// </summary>
        private const string _SqlNeuePositionen = @"
WITH treffer AS (
    SELECT DISTINCT agru_key_agru, aaus_key_aaus, mapl_key_mapl
      FROM dbo.agru
      JOIN dbo.aaus ON aaus_mandant = agru_mandant AND aaus_key_agru = agru_key_agru
     CROSS JOIN dbo.mapl <<Ampl>>
     WHERE agru_mandant = @Mandant AND agru_deldat IS NULL
       AND (@KeyAgru::int IS NULL OR agru_key_agru = @KeyAgru) <<Bestand>> <<Where>>
), weggefallen AS (
    UPDATE dbo.mpap
       SET mpap_weggefallen_am = CASE WHEN EXISTS (SELECT 1 FROM treffer WHERE agru_key_agru = mpap_key_agru AND aaus_key_aaus = mpap_key_aaus AND mapl_key_mapl = mpap_key_mapl)
                                      THEN NULL ELSE COALESCE(mpap_weggefallen_am, CURRENT_TIMESTAMP) END" + _SqlPosition + @"
)
INSERT INTO dbo.mpap (mpap_mandant, mpap_key_mpak, mpap_key_mpap, mpap_key_agru, mpap_key_aaus, mpap_key_mapl)
SELECT @Mandant, @KeyMpak,
       (SELECT COALESCE(MAX(mpap_key_mpap), 0) FROM dbo.mpap WHERE mpap_mandant = @Mandant) + ROW_NUMBER() OVER (ORDER BY agru_key_agru, aaus_key_aaus, mapl_key_mapl),
       agru_key_agru, aaus_key_aaus, mapl_key_mapl
  FROM treffer
 WHERE NOT EXISTS (SELECT 1 FROM dbo.mpap WHERE mpap_mandant = @Mandant AND mpap_key_mpak = @KeyMpak
                      AND mpap_key_agru = agru_key_agru AND mpap_key_aaus = aaus_key_aaus AND mpap_key_mapl = mapl_key_mapl)";

        /// <summary>
        /// Replaces &lt;&lt;Ampl&gt;&gt; when only combinations listed in ampl for that marketplace
        /// are wanted; the join then also drops every marketplace without an ampl row.
        /// </summary>
        private const string _SqlAmpl = "JOIN dbo.ampl ON ampl_mandant = agru_mandant AND ampl_key_agru = agru_key_agru AND ampl_key_aaus = aaus_key_aaus AND ampl_key_mapl = mapl_key_mapl";

        /// <summary>
        /// Keeps an execution if any abes row, in any branch, has positive stock. This condition is
        /// not limited by a branch filter.
        /// </summary>
        private const string _SqlMitBestand = "AND EXISTS (SELECT 1 FROM dbo.abes WHERE abes_mandant = agru_mandant AND abes_key_agru = agru_key_agru AND abes_key_aaus = aaus_key_aaus AND abes_m_bestand > 0)";

        /// <summary>
        /// Each price takes the latest row that has started by today, with the lower pos_ref
        /// breaking ties on the same start date. For the VK only branch 0 counts, and a reduced
        /// price of 0 falls back to the target price: redu 0 and soll 49.90 give 49.90, while redu
        /// 39.90 gives 39.90. When no row is found, VK and EK become 0, but mpap_vk_mp has no
        /// COALESCE and becomes NULL.
        /// </summary>
        private const string _SqlPositionspreise = @"
UPDATE dbo.mpap
   SET mpap_vk_akt = COALESCE((SELECT COALESCE(NULLIF(arvk_vk_redu, 0), arvk_vk_soll) FROM dbo.arvk
                                WHERE arvk_mandant = mpap_mandant AND arvk_key_agru = mpap_key_agru AND arvk_key_aaus = mpap_key_aaus
                                  AND arvk_key_fili = 0 AND arvk_aktiv AND arvk_ab <= CURRENT_DATE
                                ORDER BY arvk_ab DESC, arvk_pos_ref LIMIT 1), 0),
       mpap_ek_brutto = COALESCE((SELECT arek_brutto FROM dbo.arek
                                   WHERE arek_mandant = mpap_mandant AND arek_key_agru = mpap_key_agru AND arek_key_aaus = mpap_key_aaus
                                     AND arek_aktiv AND arek_ab <= CURRENT_DATE ORDER BY arek_ab DESC, arek_pos_ref LIMIT 1), 0),
       mpap_ek_netto = COALESCE((SELECT arek_netto FROM dbo.arek
                                  WHERE arek_mandant = mpap_mandant AND arek_key_agru = mpap_key_agru AND arek_key_aaus = mpap_key_aaus
                                    AND arek_aktiv AND arek_ab <= CURRENT_DATE ORDER BY arek_ab DESC, arek_pos_ref LIMIT 1), 0),
       mpap_vk_mp = (SELECT mppr_vk_preis FROM dbo.mppr
                      WHERE mppr_mandant = mpap_mandant AND mppr_key_mapl = mpap_key_mapl AND mppr_key_agru = mpap_key_agru AND mppr_key_aaus = mpap_key_aaus
                        AND mppr_von <= CURRENT_DATE AND (mppr_bis IS NULL OR mppr_bis >= CURRENT_DATE) ORDER BY mppr_von DESC LIMIT 1)" + _SqlPosition;

        /// <summary>
        /// Reads mpap_vk_akt and the EK columns, so it needs AktualisierePositionspreise first. For
        /// example, VK 60 and EK 24 give a calculation of 2.50. An EK of 0 becomes NULL through
        /// NULLIF, so mpap_kalkulation falls back to 0. mpap_neu_kalkulation has no fallback and
        /// stays NULL when there is no new price or the EK is 0.
        /// </summary>
        private const string _SqlBerechneteFelder = @"
UPDATE dbo.mpap
   SET mpap_bestand = COALESCE((SELECT SUM(abes_m_bestand)" + _SqlAbes + @"<<AbesFili>>), 0),
       mpap_kalkulation = COALESCE(ROUND(mpap_vk_akt / NULLIF(" + _SqlEkNachOption + @", 0), 2), 0),
       mpap_neu_kalkulation = ROUND(mpap_vk_neu / NULLIF(" + _SqlEkNachOption + @", 0), 2)" + _SqlPosition;

        /// <summary>
        /// For example, 30 sold and 70 in stock give 30 * 100 / 100 = 30.00. When both sums are 0,
        /// or there are no abes rows, the value is NULL and is stored as 0.
        /// </summary>
        private const string _SqlAbverkaufsquote = @"
UPDATE dbo.mpap
   SET mpap_aq_prozent = COALESCE((SELECT ROUND(SUM(abes_m_verkauft) * 100 / NULLIF(SUM(abes_m_verkauft) + SUM(abes_m_bestand), 0), 2)" + _SqlAbes + @"<<AbesFili>>), 0)" + _SqlPosition;

        /// <summary>
        /// For example, VK 50, EK 20, 30 sold and 70 in stock give (50 − 20) * 30 * 100 / (20 *
        /// 100) = 45.00. An EK of 0, zero quantities or missing abes rows make the result NULL,
        /// which is stored as 0.
        /// </summary>
        private const string _SqlProfitability = @"
UPDATE dbo.mpap
   SET mpap_prof_prozent = COALESCE((SELECT ROUND((mpap_vk_akt - " + _SqlEkNachOption + @") * SUM(abes_m_verkauft) * 100
                                                  / NULLIF(" + _SqlEkNachOption + @" * (SUM(abes_m_verkauft) + SUM(abes_m_bestand)), 0), 2)" + _SqlAbes + @"<<AbesFili>>), 0)" + _SqlPosition;

        /// <summary>
        /// Takes the marketplace price that starts exactly on the date part of the action's start.
        /// A position without such a price keeps its mpap_vk_neu. mpap_neu_kalkulation is not set
        /// here; AktualisiereBerechneteFelder derives it from mpap_vk_neu.
        /// </summary>
        private const string _SqlAusMppr = @"
UPDATE dbo.mpap
   SET mpap_vk_neu = mppr_vk_preis
  FROM dbo.mpak, dbo.mppr
 WHERE mpak_mandant = mpap_mandant AND mpak_key_mpak = mpap_key_mpak
   AND mppr_mandant = mpap_mandant AND mppr_key_mapl = mpap_key_mapl AND mppr_key_agru = mpap_key_agru AND mppr_key_aaus = mpap_key_aaus
   AND mppr_von = CAST(mpak_von AS date)
   AND mpap_mandant = @Mandant AND mpap_key_mpak = @KeyMpak AND (@KeyAgru::int IS NULL OR mpap_key_agru = @KeyAgru)";

        /// <summary>
        /// With ohneBestandLaden set, the stock condition is left out. amplFilter is appended only
        /// when the ampl join is present, and null filters count as empty text.
        /// </summary>
        public FehlerObjekt SpeichereNeuePositionen(ServerParameter serverParameter, int keyMpak, bool ohneBestandLaden, bool aktiveArtikelInMapl, string filter, string amplFilter, int? keyAgru)
        {
            var sql = _SqlNeuePositionen
                .Replace("<<Ampl>>", aktiveArtikelInMapl ? _SqlAmpl : string.Empty)
                .Replace("<<Bestand>>", ohneBestandLaden ? string.Empty : _SqlMitBestand)
                .Replace("<<Where>>", (filter ?? string.Empty) + (aktiveArtikelInMapl ? amplFilter ?? string.Empty : string.Empty));
            return _FuehreAus(serverParameter, sql, keyMpak, keyAgru);
        }

        /// <summary>
        /// Fills the VK, EK and marketplace price columns that every later calculation of the
        /// action reads.
        /// </summary>
        public FehlerObjekt AktualisierePositionspreise(ServerParameter serverParameter, int keyMpak, int? keyAgru)
        {
            return _FuehreAus(serverParameter, _SqlPositionspreise, keyMpak, keyAgru);
        }

        /// <summary>
        /// A null AbesFili leaves the branch restriction out, so stock is summed over all branches.
        /// </summary>
        public FehlerObjekt AktualisiereBerechneteFelder(ServerParameter serverParameter, MpaPreismodulArtikelHolenParameter parameter)
        {
            return _FuehreAus(serverParameter, _SqlBerechneteFelder.Replace("<<AbesFili>>", parameter.AbesFili ?? string.Empty), parameter.KeyMpak, parameter.KeyAgru);
        }

        /// <summary>
        /// Uses the same branch fragment as the stored fields, so rate and stock refer to the same
        /// branches.
        /// </summary>
        public FehlerObjekt AktualisiereAbverkaufsquote(ServerParameter serverParameter, MpaPreismodulArtikelHolenParameter parameter)
        {
            return _FuehreAus(serverParameter, _SqlAbverkaufsquote.Replace("<<AbesFili>>", parameter.AbesFili ?? string.Empty), parameter.KeyMpak, parameter.KeyAgru);
        }

        /// <summary>
        /// Recomputes the EK choice of option 26 for each row, so a change of that option takes
        /// effect on the next run.
        /// </summary>
        public FehlerObjekt AktualisiereProfitability(ServerParameter serverParameter, MpaPreismodulArtikelHolenParameter parameter)
        {
            return _FuehreAus(serverParameter, _SqlProfitability.Replace("<<AbesFili>>", parameter.AbesFili ?? string.Empty), parameter.KeyMpak, parameter.KeyAgru);
        }

        /// <summary>Der neue Preis der gefilterten Positionen aus dem VK akt.: um WertPreisSenkung Prozent oder Euro gesenkt, oder fest; sonst keiner.</summary>
        public FehlerObjekt AktualisiereMarktplatzpreise(ServerParameter serverParameter, IList<Filterkriterium> filter, MarktplatzPreisBerechnung berechnung)
        {
            // Builds a SQL expression for the new price that is inserted twice into the UPDATE
            // below. For example, with VK 50 and value 20: Prozent gives 40.00, Betrag gives 30
            // and FesterPreis gives 20. Any other kind yields NULL and clears both the price and
            // its calculation.
            _PruefeServerParameter(serverParameter);
            string neuerPreis;
            switch (berechnung.ReduzierungsArt)
            {
                case MarktplatzVkReduzierungsArt.Prozent:
                    neuerPreis = "ROUND(mpap_vk_akt * (100 - @Wert) / 100, 2)";
                    break;
                case MarktplatzVkReduzierungsArt.Betrag:
                    neuerPreis = "(mpap_vk_akt - @Wert)";
                    break;
                case MarktplatzVkReduzierungsArt.FesterPreis:
                    neuerPreis = "@Wert";
                    break;
                default:
                    neuerPreis = "NULL";
                    break;
            }
            // The EK comes from the calculation setting passed in, not from option 26 as in the
            // other statements.
            var ek = berechnung.KalkulationsBerechnungsart == KalkulationsBerechnungsart.Netto ? "mpap_ek_netto" : "mpap_ek_brutto";
            var wandler = new FilterWandler();
            var bedingung = wandler.Wandle(filter);
            // The converter's parameters are copied first; the collection initializer calls Add,
            // so it throws if the filter already produced @Mandant or @Wert.
            var parameter = new Dictionary<string, object>(wandler.Parameter) { { "@Mandant", serverParameter.Mandant }, { "@Wert", berechnung.WertPreisSenkung } };
            // SET expressions read the row's old values, so the calculation repeats the price
            // expression instead of reading mpap_vk_neu. Apart from the mandant, only the filter
            // limits the rows, so an empty filter updates every position of the mandant.
            DbZugriff.FuehreBefehlAus("UPDATE dbo.mpap SET mpap_vk_neu = " + neuerPreis + ", mpap_neu_kalkulation = ROUND(" + neuerPreis + " / NULLIF(" + ek + ", 0), 2)"
                                      + " WHERE mpap_mandant = @Mandant" + (bedingung.Length == 0 ? string.Empty : " AND (" + bedingung + ")"), parameter);
            return new FehlerObjekt();
        }

        public FehlerObjekt AktualisiereMarktplatzpreiseAusMppr(ServerParameter serverParameter, int keyMpak, int? keyAgru)
        {
            return _FuehreAus(serverParameter, _SqlAusMppr, keyMpak, keyAgru);
        }

        public FehlerObjekt AktualisiereMarktplatzpreiseEntferneAlleAusEinerAktion(ServerParameter serverParameter, int keyMpak)
        {
            // Passes null as the article group, so every position of the action loses its new
            // price.
            return _FuehreAus(serverParameter, "UPDATE dbo.mpap SET mpap_vk_neu = NULL, mpap_neu_kalkulation = NULL" + _SqlPosition, keyMpak, null);
        }

        public FehlerObjekt AktualisiereMarktplatzpreiseEntferneAusgewaehlteArtikel(ServerParameter serverParameter, IList<MpaPreismodulArtikel> positionen)
        {
            _PruefeServerParameter(serverParameter);
            // Positions are matched by mpap_key_mpap alone, which is unique per mandant. An empty
            // list gives an empty array, which ANY matches against no row.
            DbZugriff.FuehreBefehlAus("UPDATE dbo.mpap SET mpap_vk_neu = NULL, mpap_neu_kalkulation = NULL WHERE mpap_mandant = @Mandant AND mpap_key_mpap = ANY(@Keys)",
                new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant }, { "@Keys", positionen.Select(x => x.mpap_key_mpap).ToArray() } });
            return new FehlerObjekt();
        }

        public FehlerObjekt AktualisierePreiseFuerEinenArtikel(ServerParameter serverParameter, MpaPreismodulArtikel artikel)
        {
            _PruefeServerParameter(serverParameter);
            // anzahl is the affected row count; 0 means no position with that action and key
            // exists for the mandant. A null mpap_vk_neu clears both the price and its
            // calculation.
            var anzahl = DbZugriff.FuehreBefehlAus(
                "UPDATE dbo.mpap SET mpap_vk_neu = @VkNeu::numeric, mpap_neu_kalkulation = ROUND(@VkNeu::numeric / NULLIF(" + _SqlEkNachOption + ", 0), 2)"
                + " WHERE mpap_mandant = @Mandant AND mpap_key_mpak = @KeyMpak AND mpap_key_mpap = @KeyMpap",
                new Dictionary<string, object>
                {
                    { "@Mandant", serverParameter.Mandant }, { "@KeyMpak", artikel.mpap_key_mpak }, { "@KeyMpap", artikel.mpap_key_mpap }, { "@VkNeu", artikel.mpap_vk_neu }
                });
            return anzahl == 0 ? new FehlerObjekt(FehlerNummer.KeinePositionGefunden) : new FehlerObjekt();
        }

        /// <summary>Nimmt die Positionen heraus, deren AQ oder Profitabilitaet ausserhalb von Von/Bis der Aktion liegt.</summary>
        public FehlerObjekt AktualisiereMpapBeruecksichtigeZusaetzlicheFilterkriterien(ServerParameter serverParameter, Mpak aktion)
        {
            _PruefeServerParameter(serverParameter);
            // A null bound falls back to the row's own value, so that bound never removes a row.
            // For example, with AqVon 10 and AqBis null, a row at 5 is deleted and a row at 50
            // stays. Rows whose rate is NULL compare as unknown and are kept. The rows are deleted
            // outright, not marked.
            DbZugriff.FuehreBefehlAus(@"
DELETE FROM dbo.mpap
 WHERE mpap_mandant = @Mandant AND mpap_key_mpak = @KeyMpak
   AND (mpap_aq_prozent < COALESCE(@AqVon::numeric, mpap_aq_prozent) OR mpap_aq_prozent > COALESCE(@AqBis::numeric, mpap_aq_prozent)
        OR mpap_prof_prozent < COALESCE(@ProfVon::numeric, mpap_prof_prozent) OR mpap_prof_prozent > COALESCE(@ProfBis::numeric, mpap_prof_prozent))",
                new Dictionary<string, object>
                {
                    { "@Mandant", serverParameter.Mandant }, { "@KeyMpak", aktion.mpak_key_mpak },
                    { "@AqVon", aktion.mpak_aq_von }, { "@AqBis", aktion.mpak_aq_bis },
                    { "@ProfVon", aktion.mpak_profitability_von }, { "@ProfBis", aktion.mpak_profitability_bis }
                });
            return new FehlerObjekt();
        }

        public IList<Mpap> HoleEinePositionMitVkNeuUngleichVkMp(ServerParameter serverParameter, Mpak aktion)
        {
            // Returns at most one row, restricted to the action by the filter. IS DISTINCT FROM
            // treats NULL as a value, so a new price of 39.90 against a NULL marketplace price
            // counts as different.
            return _HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "mpap_key_mpak", aktion.mpak_key_mpak),
                "SELECT * FROM dbo.mpap WHERE mpap_mandant = @Mandant AND mpap_vk_neu IS NOT NULL AND mpap_vk_neu IS DISTINCT FROM mpap_vk_mp " + PlatzhalterWhere + " LIMIT 1");
        }

        public bool AktionPositionenExistanzCheck(ServerParameter serverParameter, Mpak aktion)
        {
            _PruefeServerParameter(serverParameter);
            // Rows marked by SpeichereNeuePositionen as no longer hit do not count.
            return Convert.ToBoolean(DbZugriff.HoleSkalar(
                "SELECT EXISTS (SELECT 1 FROM dbo.mpap WHERE mpap_mandant = @Mandant AND mpap_key_mpak = @KeyMpak AND mpap_weggefallen_am IS NULL)",
                new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant }, { "@KeyMpak", aktion.mpak_key_mpak } }));
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.mpap WHERE mpap_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY mpap_key_mpak, mpap_key_mpap";
        }

        /// <summary>
        /// Shared runner: checks the server parameters, binds mandant, action and the optional
        /// group, and returns an empty FehlerObjekt without looking at the row count.
        /// </summary>
        private FehlerObjekt _FuehreAus(ServerParameter serverParameter, string sql, int keyMpak, int? keyAgru)
        {
            _PruefeServerParameter(serverParameter);
            DbZugriff.FuehreBefehlAus(sql, new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@KeyMpak", keyMpak }, { "@KeyAgru", keyAgru }
            });
            return new FehlerObjekt();
        }
    }
}
