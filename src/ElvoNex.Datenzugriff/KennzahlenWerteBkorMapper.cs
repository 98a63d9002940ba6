using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Summen der Bestandsbuchungen (bkor) eines Artikels fuer eine Auswertung: die Filter (KennzahlenAuswertungBkorFilterFabrik)
    /// waehlen die Buchungen, das Ergebnis ist eine Summenzeile, fuer Retourenquote und VerkaufUndRetourenMenge eine je Buchungsart.
    /// Verkaeufe (Buchart 9) stehen mit negativer Menge in bkor, Retouren (16) mit positiver; der Umsatz (UmsWaehr) ist die verkaufte Menge.
    /// </summary>
    public class KennzahlenWerteBkorMapper : DatenMapper<KennzahlenWerteBkor>, IKennzahlenWerteBkorMapper
    {
        private const string _Summen = @"
       SUM(bkor_menge)         AS menge,
       SUM(bkor_menge)         AS verkaufbzwretourenmenge,
       SUM(bkor_ek_netto)      AS eknetto,
       SUM(bkor_ek_brutto)     AS btekwert,
       SUM(bkor_vk_ist_netto)  AS vkistnetto,
       SUM(bkor_vk_ist_brutto) AS vkistbrutto,
       MAX(bkor_datum)         AS letztesverkaufsdatum,
       MAX(bkor_datum)         AS letztesbestelldatum
  FROM dbo.bkor WITH (NOLOCK)
 WHERE bkor_mandant = @Mandant ";

        public IList<KennzahlenWerteBkor> HoleKennzahlenBkor(ServerParameter serverParameter, IList<Filterkriterium> filter, BkorWerte bkorWert)
        {
            var sql = _WirdNachBuchartGruppiert(bkorWert)
                ? "SELECT bkor_buchart AS buchart," + _Summen + PlatzhalterWhere + " GROUP BY bkor_buchart"
                : "SELECT" + _Summen + PlatzhalterWhere + " HAVING COUNT(*) > 0";
            var werte = _HoleAlleFuerFilter(serverParameter, filter, sql);
            foreach (var wert in werte)
            {
                wert.Bestandsart = bkorWert;
                if (bkorWert == BkorWerte.UmsWaehr)
                {
                    wert.Menge = -wert.Menge;
                }
            }
            return werte;
        }

        private static bool _WirdNachBuchartGruppiert(BkorWerte bkorWert)
        {
            return bkorWert == BkorWerte.Retourenquote || bkorWert == BkorWerte.VerkaufUndRetourenMenge;
        }
    }
}
