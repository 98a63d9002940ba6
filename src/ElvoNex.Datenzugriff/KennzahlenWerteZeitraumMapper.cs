/*
 * Sums the sold and received quantities of one article across all variants, per day or per month,
 * from stock bookings of type 'B' in a half-open date range. Both public methods go through _Hole,
 * which binds the article and the range. The daily variant then adds a week number to each row,
 * computed in code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Verkaufte (Buchart 9, Menge negativ gebucht) und eingegangene (Buchart 1) Menge eines Artikels ueber alle Ausfuehrungen,
    /// je Tag oder je Monat, aus den Bestandsbuchungen (bkor) von vonDatum (einschliesslich) bis bisDatum (ausschliesslich).
    /// Die Woche eines Tages rechnet der Mapper wie ArtikelKennzahlenBerechner8Wochen nach der aktuellen Kultur.
    /// </summary>
    public class KennzahlenWerteZeitraumMapper : DatenMapper<KennzahlenWerteZeitraum>, IKennzahlenWerteZeitraumMapper
    {
        /// <summary>
        /// Sales are booked negative, so vk negates them: bookings of -2 and -3 on one day give vk
        /// 5. A row appears only for days that have at least one 'B' booking of any type in the
        /// range.
        /// </summary>
        private const string _SqlTage = @"
SELECT CAST(EXTRACT(YEAR FROM bkor_datum) AS integer)  AS jahr,
       CAST(EXTRACT(MONTH FROM bkor_datum) AS integer) AS monat,
       CAST(EXTRACT(DAY FROM bkor_datum) AS integer)   AS tag,
       SUM(CASE WHEN bkor_buchart = 9 THEN -bkor_menge ELSE 0 END) AS vk,
       SUM(CASE WHEN bkor_buchart = 1 THEN bkor_menge ELSE 0 END)  AS we
  FROM dbo.bkor WITH (NOLOCK)
 WHERE bkor_mandant = @Mandant
   AND bkor_key_agru = @KeyAgru
   AND bkor_bestandsart = 'B'
   AND bkor_datum >= @Von
   AND bkor_datum < @Bis
 GROUP BY 1, 2, 3
 ORDER BY 1, 2, 3";

        private const string _SqlMonate = @"
SELECT CAST(EXTRACT(YEAR FROM bkor_datum) AS integer)  AS jahr,
       CAST(EXTRACT(MONTH FROM bkor_datum) AS integer) AS monat,
       SUM(CASE WHEN bkor_buchart = 9 THEN -bkor_menge ELSE 0 END) AS vk,
       SUM(CASE WHEN bkor_buchart = 1 THEN bkor_menge ELSE 0 END)  AS we
  FROM dbo.bkor WITH (NOLOCK)
 WHERE bkor_mandant = @Mandant
   AND bkor_key_agru = @KeyAgru
   AND bkor_bestandsart = 'B'
   AND bkor_datum >= @Von
   AND bkor_datum < @Bis
 GROUP BY 1, 2
 ORDER BY 1, 2";

        public IList<KennzahlenWerteZeitraum> HoleKennzahlWerteFuerTageOderWochen(ServerParameter parameter, int keyAgru, DateTime vonDatum, DateTime bisDatum)
        {
            // Week numbers need the day, so only the daily query can supply them; the monthly
            // method leaves Woche unset.
            var werte = _Hole(parameter, _SqlTage, keyAgru, vonDatum, bisDatum);
            foreach (var wert in werte)
            {
                wert.Woche = _BerechneWochenNummer(new DateTime(wert.Jahr, wert.Monat, wert.Tag));
            }
            return werte;
        }

        public IList<KennzahlenWerteZeitraum> HoleKennzahlWerteFuerMonate(ServerParameter parameter, int keyAgru, DateTime vonDatum, DateTime bisDatum)
        {
            return _Hole(parameter, _SqlMonate, keyAgru, vonDatum, bisDatum);
        }

        /// <summary>
        /// _ServerParameter is set before the parameter list is built, and the list then gets the
        /// article and the range. bisDatum itself is excluded by the SQL.
        /// </summary>
        private List<KennzahlenWerteZeitraum> _Hole(ServerParameter parameter, string sql, int keyAgru, DateTime vonDatum, DateTime bisDatum)
        {
            _PruefeServerParameter(parameter);
            _ServerParameter = parameter;
            var parameterliste = _ErstelleParameterliste();
            parameterliste["@KeyAgru"] = keyAgru;
            parameterliste["@Von"] = vonDatum;
            parameterliste["@Bis"] = bisDatum;
            var werte = new List<KennzahlenWerteZeitraum>();
            DbZugriff.LiesDaten(sql, parameterliste, reader => _LiesDatenInListeAus(reader, werte));
            return werte;
        }

        /// <summary>
        /// Uses the current culture's week rule and first weekday. A day reported in week 53 whose
        /// following week counts as week 2 is moved to week 1, while a week 53 followed by week 1
        /// stays 53. Jahr is not changed, so such a late-December day keeps its year with week 1.
        /// </summary>
        private static int _BerechneWochenNummer(DateTime datum)
        {
            var kultur = CultureInfo.CurrentCulture;
            var woche = kultur.Calendar.GetWeekOfYear(datum, kultur.DateTimeFormat.CalendarWeekRule, kultur.DateTimeFormat.FirstDayOfWeek);
            if (woche > 52 && kultur.Calendar.GetWeekOfYear(datum.AddDays(7), kultur.DateTimeFormat.CalendarWeekRule, kultur.DateTimeFormat.FirstDayOfWeek) == 2)
            {
                woche = 1;
            }
            return woche;
        }
    }
}
