/*
 * Turns a semicolon-separated list of EANs into article, variant and size data. It looks the codes
 * up in aean and joins the article and variant rows and, where one exists, the size row. The list
 * is cleaned first; if nothing usable remains, an empty list comes back without a query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Artikel, Ausfuehrung und Groesse zu EANs (aean mit agru, aaus und grps).</summary>
    public class ArtikelInfoMapper : DatenMapper<ArtikelInfo>, IArtikelInfoMapper
    {
        /// <summary>
        /// The size join is a LEFT JOIN, so an EAN whose position has no grps row still comes back,
        /// with Groesse null.
        /// </summary>
        private const string _SqlArtikelInfos = @"
SELECT aean_ean13    AS Ean,
       aean_key_agru AS KeyAgru,
       aean_key_aaus AS KeyAaus,
       aean_pos_ref  AS PosRef,
       agru_anr      AS Artikelnummer,
       agru_libez    AS Modell,
       aaus_farbe    AS Farbe,
       grps_groesse  AS Groesse
  FROM dbo.aean WITH (NOLOCK)
  JOIN dbo.agru WITH (NOLOCK)
    ON agru_mandant  = aean_mandant
   AND agru_key_agru = aean_key_agru
  JOIN dbo.aaus WITH (NOLOCK)
    ON aaus_mandant  = aean_mandant
   AND aaus_key_agru = aean_key_agru
   AND aaus_key_aaus = aean_key_aaus
  LEFT JOIN dbo.grps WITH (NOLOCK)
    ON grps_mandant = agru_mandant
   AND grps_gg      = agru_gg
   AND grps_pos_ref = aean_pos_ref
 WHERE aean_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY aean_ean13, aean_key_agru, aean_key_aaus, aean_pos_ref";

        /// <summary>Die Artikel zu den EANs der Liste (getrennt mit ";"): gleich als Text oder ohne fuehrende Nullen (aean_ean13_bereinigt).</summary>
        public IList<ArtikelInfo> ErmittleArtikelInfosAusEans(ServerParameter serverParameter, string aenliste)
        {
            // Null input counts as empty. Entries are trimmed. An entry is dropped if it is empty
            // after EntferneFuehrendeNullen, and duplicates are removed. For example, "4001;;4001
            // ; " gives the single code "4001".
            var eans = (aenliste ?? string.Empty)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim())
                .Where(x => !string.IsNullOrEmpty(x.EntferneFuehrendeNullen()))
                .Distinct()
                .ToList();
            // Returns before any database call when no usable code is left.
            if (eans.Count == 0)
            {
                return new List<ArtikelInfo>();
            }
            // One outer criterion groups two Oder criteria. A row matches when its cleaned EAN is
            // among the codes after EntferneFuehrendeNullen, or its raw EAN is among the codes as
            // given. The stripped list is deduplicated again because two codes can differ only in
            // leading zeros.
            return _HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    FilterListe = new List<Filterkriterium>
                    {
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.SelectIn, "aean_ean13_bereinigt", eans.Select(x => x.EntferneFuehrendeNullen()).Distinct().ToList()),
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.SelectIn, "aean_ean13", eans)
                    }
                }
            }, _SqlArtikelInfos).ToList();
        }
    }
}
