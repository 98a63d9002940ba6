using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Der Beginn der letzten Preisaktion (pmak), die schon begonnen hat und in der der Artikel eine nicht geloeschte Position (pmap) hat;
    /// eine Zeile, keine, wenn der Artikel in keiner Aktion war.
    /// </summary>
    public class KennzahlenWertePromotionMapper : DatenMapper<KennzahlenWertePromotion>, IKennzahlenWertePromotionMapper
    {
        private const string _Sql = @"
SELECT MAX(pmak_von) AS letztepromotion
  FROM dbo.pmap WITH (NOLOCK)
  JOIN dbo.pmak WITH (NOLOCK)
    ON pmak_key_pmak = pmap_key_pmak
 WHERE pmap_mandant = @Mandant
   AND pmap_key_agru = @KeyAgru
   AND pmap_deldat IS NULL
   AND pmak_von <= @Jetzt
HAVING COUNT(*) > 0";

        public IList<KennzahlenWertePromotion> HoleKennzahlenPromotion(ServerParameter serverParameter, int keyAgru)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@KeyAgru"] = keyAgru;
            parameter["@Jetzt"] = DatumsBereitsteller.Jetzt();
            var werte = new List<KennzahlenWertePromotion>();
            DbZugriff.LiesDaten(_Sql, parameter, reader => _LiesDatenInListeAus(reader, werte));
            return werte;
        }
    }
}
