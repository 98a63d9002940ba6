/*
 * Reads non-deleted articles joined with their executions, one row per execution, either for any
 * filters or for a list of article keys. Both key-based methods run the same full query through
 * _HoleFuerArtikel, which skips the database when there are no keys. Rows are sorted by article
 * number, then article key and execution key, so the executions of one article follow each other.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die nicht geloeschten Ausfuehrungen (agru mit aaus) fuer die Lieferantenlisten: Bestellnummer, Eigenschaften, Bildname.</summary>
    public class ListenArtikelMapper : DatenMapper<ListenArtikel>, IListenArtikelMapper
    {
        private const string _SqlListenArtikel = @"
SELECT agru_key_agru  AS KeyAgru,
       aaus_key_aaus  AS KeyAaus,
       agru_anr       AS Artikelnummer,
       agru_libez     AS Modell,
       aaus_lianr     AS Bestellnummer,
       aaus_farbe     AS Farbe,
       aaus_matr      AS Material,
       aaus_form      AS Form,
       aaus_weite     AS Weite,
       aaus_absa      AS Absatz,
       aaus_futter    AS Futter,
       aaus_sohle     AS Sohle,
       aaus_bild_name AS Bildname
  FROM dbo.agru WITH (NOLOCK)
  JOIN dbo.aaus WITH (NOLOCK)
    ON aaus_mandant  = agru_mandant
   AND aaus_key_agru = agru_key_agru
 WHERE agru_mandant = @Mandant
   AND agru_deldat IS NULL " + PlatzhalterWhere + @"
 ORDER BY agru_anr, agru_key_agru, aaus_key_aaus";

        /// <summary>Die Artikel zu den Filtern (Mandant, Lieferant, Bestellnummer und/oder Modell mit LIKE).</summary>
        public IList<ListenArtikel> SucheArtikelFuer(ServerParameter serverParameter, IList<Filterkriterium> filter)
        {
            return _HoleAlleFuerFilter(serverParameter, filter, _SqlListenArtikel).ToList();
        }

        /// <summary>Die Ausfuehrungen der Artikel mit ihren Bildnamen.</summary>
        public IList<ListenArtikel> LadeBilderFuer(ServerParameter serverParameter, List<int> keyAgruListe)
        {
            return _HoleFuerArtikel(serverParameter, keyAgruListe);
        }

        /// <summary>Die Ausfuehrungen der Artikel mit ihren Eigenschaften (Farbe, Material, Form, Weite, Absatz, Futter, Sohle).</summary>
        public IList<ListenArtikel> LadeEingenschaftenFuer(ServerParameter serverParameter, List<int> keyAgruListe)
        {
            return _HoleFuerArtikel(serverParameter, keyAgruListe);
        }

        private IList<ListenArtikel> _HoleFuerArtikel(ServerParameter serverParameter, List<int> keyAgruListe)
        {
            // A null or empty key list returns an empty list without running a query.
            if (keyAgruListe == null || keyAgruListe.Count == 0)
            {
                return new List<ListenArtikel>();
            }
            // Distinct drops duplicate keys before the IN list is built: keys 4, 4, 9 give an IN
            // over 4 and 9, and the result still holds every execution of those articles.
            return _HoleAlleFuerFilter(serverParameter,
                Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.SelectIn, "agru_key_agru", keyAgruListe.Distinct().ToList()), _SqlListenArtikel).ToList();
        }
    }
}
