/*
 * Returns the distinct article and execution key pairs of articles without agru_deldat that have
 * at least one abes row and match the caller's filter, sorted by both keys.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Artikel (Ausfuehrungen) des Sammeldrucks, deren Merkmale (agru, aaus) und Bestaende (abes) der Filter trifft.</summary>
    public class SammeldruckArtikelMapper : DatenMapper<SammeldruckArtikel>, ISammeldruckArtikelMapper
    {
        /// <summary>
        /// The inner join on abes drops executions without abes rows. DISTINCT collapses several
        /// abes rows of one execution into one pair. The filter can refer to agru, aaus or abes
        /// columns.
        /// </summary>
        private const string _SqlArtikel = @"
SELECT DISTINCT agru_key_agru AS KeyAgru,
       aaus_key_aaus AS KeyAaus
  FROM dbo.agru WITH (NOLOCK)
  JOIN dbo.aaus WITH (NOLOCK)
    ON aaus_mandant  = agru_mandant
   AND aaus_key_agru = agru_key_agru
  JOIN dbo.abes WITH (NOLOCK)
    ON abes_mandant  = aaus_mandant
   AND abes_key_agru = aaus_key_agru
   AND abes_key_aaus = aaus_key_aaus
 WHERE agru_mandant = @Mandant
   AND agru_deldat IS NULL " + PlatzhalterWhere + @"
 ORDER BY KeyAgru, KeyAaus";

        public ObservableCollection<SammeldruckArtikel> HoleAlleFuerArtikelFilter(ServerParameter serverParameter, IList<Filterkriterium> filter)
        {
            return _HoleAlleFuerFilter(serverParameter, filter, _SqlArtikel);
        }
    }
}
