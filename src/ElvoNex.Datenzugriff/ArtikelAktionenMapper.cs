/*
 * Reads the price campaigns that are running right now, together with their positions that are not
 * deleted, for one article variant. The caller's article and variant keys become filter criteria
 * on the pmap rows.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die heute laufenden Preisaktionen (pmak von..bis) mit den nicht geloeschten Positionen (pmap) einer Ausfuehrung.</summary>
    public class ArtikelAktionenMapper : DatenMapper<ArtikelAktion>, IArtikelAktionenMapper
    {
        /// <summary>
        /// A campaign counts as running when it started at or before the current timestamp and its
        /// end is today or later. The end is compared with the date, not the time, so a campaign
        /// that ends today stays in the result for the whole day.
        /// </summary>
        private const string _SqlAktuelleAktionen = @"
SELECT pmak_key_pmak, pmak_nummer, pmak_bez, pmak_von, pmak_bis, pmak_status,
       pmap_key_fili, pmap_pos_ref, pmap_vk_neu
  FROM dbo.pmap WITH (NOLOCK)
  JOIN dbo.pmak WITH (NOLOCK)
    ON pmak_mandant  = pmap_mandant
   AND pmak_key_pmak = pmap_key_pmak
 WHERE pmap_mandant = @Mandant
   AND pmap_deldat IS NULL
   AND pmak_von <= LOCALTIMESTAMP
   AND pmak_bis >= CURRENT_DATE " + PlatzhalterWhere + @"
 ORDER BY pmak_von, pmak_key_pmak, pmap_key_fili, pmap_pos_ref";

        public IList<ArtikelAktion> HoleArtikelAktionenFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // Both criteria are joined with Und, so only pmap rows of this article and this
            // variant come back.
            return _HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "pmap_key_agru", keyAgru),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "pmap_key_aaus", keyAaus)
            }, _SqlAktuelleAktionen).ToList();
        }
    }
}
