/*
 * Reads and writes marketplace prices in dbo.mppr. A price is valid today when it has started and
 * its end is open or not yet passed. Taking over an action writes its status and date to the
 * action head and turns the new prices of its positions into marketplace prices over the action's
 * date range, in one command.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class MpprMapper : DatenMapper<Mppr>, IMpprMapper
    {
        /// <summary>
        /// Sorting by start date descending puts the most recently started valid price of each
        /// marketplace first.
        /// </summary>
        private const string _SqlGueltigePreise = @"
SELECT *
  FROM dbo.mppr WITH (NOLOCK)
 WHERE mppr_mandant = @Mandant
   AND mppr_von <= CURRENT_DATE
   AND (mppr_bis IS NULL OR mppr_bis >= CURRENT_DATE) " + PlatzhalterWhere + @"
 ORDER BY mppr_key_mapl, mppr_von DESC";

        /// <summary>
        /// Only positions with a new price that are not marked as dropped are taken over. A price
        /// that starts on the same day for the same marketplace and execution is overwritten with
        /// the new value and end. The head update runs even when no position qualifies.
        /// </summary>
        private const string _SqlUebernehmeAktion = @"
UPDATE dbo.mpak SET mpak_status = @Status, mpak_uebernahmedatum = @Uebernahmedatum WHERE mpak_mandant = @Mandant AND mpak_key_mpak = @KeyMpak;
INSERT INTO dbo.mppr (mppr_mandant, mppr_key_mapl, mppr_key_agru, mppr_key_aaus, mppr_vk_preis, mppr_von, mppr_bis)
SELECT mpap_mandant, mpap_key_mapl, mpap_key_agru, mpap_key_aaus, mpap_vk_neu, CAST(mpak_von AS date), CAST(mpak_bis AS date)
  FROM dbo.mpap
  JOIN dbo.mpak ON mpak_mandant = mpap_mandant AND mpak_key_mpak = mpap_key_mpak
 WHERE mpap_mandant = @Mandant AND mpap_key_mpak = @KeyMpak AND mpap_vk_neu IS NOT NULL AND mpap_weggefallen_am IS NULL
ON CONFLICT (mppr_mandant, mppr_key_mapl, mppr_key_agru, mppr_key_aaus, mppr_von)
DO UPDATE SET mppr_vk_preis = EXCLUDED.mppr_vk_preis, mppr_bis = EXCLUDED.mppr_bis";

        /// <summary>Die heute gueltigen Preise der Ausfuehrung, je Marktplatz der zuletzt begonnene zuerst.</summary>
        public IList<Mppr> HoleGueltigePreiseFuerAlleMarktplaetze(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            return _HoleAlleFuerFilter(serverParameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "mppr_key_agru", keyAgru),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "mppr_key_aaus", keyAaus)
            }, _SqlGueltigePreise);
        }

        /// <summary>
        /// Schreibt Status und Uebernahmedatum der Aktion und nimmt die neuen Preise ihrer Positionen als Marktplatzpreise
        /// von Von bis Bis der Aktion; ein Preis, der an dem Tag schon beginnt, wird ersetzt.
        /// </summary>
        public FehlerObjekt AktualisiereMarktplatzPreise(ServerParameter serverParameter, Mpak aktion)
        {
            _PruefeServerParameter(serverParameter);
            // The status enum is bound as a short.
            DbZugriff.FuehreBefehlAus(_SqlUebernehmeAktion, new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@KeyMpak", aktion.mpak_key_mpak },
                { "@Status", (short)aktion.mpak_status }, { "@Uebernahmedatum", aktion.mpak_uebernahmedatum }
            });
            return new FehlerObjekt();
        }
    }
}
