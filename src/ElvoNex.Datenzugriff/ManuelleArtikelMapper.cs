/*
 * Reads manually created articles directly with a data reader instead of the generic mapping. It
 * builds one ManuellerArtikel per execution row, holding the article key, the image name and a
 * type-value pair for each non-null property column. Property names are taken from the
 * _Eigenschaften array by position, so the SQL column order and the array order must match.
 */
using System;
using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.WebService;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die manuell angelegten Artikel: agru ohne agru_edi_artikel, nicht geloescht, angelegt ab dem Datum; je Ausfuehrung (aaus)
    /// ein Artikel mit ihrem Bild und den Eigenschaften Hersteller (lief_kurz), Warengruppe, Branche, Erlebnis und denen der Ausfuehrung.
    /// </summary>
    public class ManuelleArtikelMapper : DatenMapper<ManuellerArtikel>, IManuelleArtikelMapper
    {
        private const string _Sql = "SELECT agru_key_agru, aaus_bild_name, lief_kurz, agru_warengrp, agru_branche, agru_erlebnis,"
            + " aaus_farbe, aaus_matr, aaus_form, aaus_weite, aaus_absa, aaus_futter, aaus_sohle FROM dbo.agru"
            + " JOIN dbo.aaus ON aaus_mandant = agru_mandant AND aaus_key_agru = agru_key_agru"
            + " LEFT JOIN dbo.lief ON lief_mandant = agru_mandant AND lief_key_lief = agru_key_lief"
            + " WHERE agru_mandant = @Mandant AND NOT agru_edi_artikel AND agru_deldat IS NULL AND agru_anlagedatum >= @Datum"
            + " ORDER BY agru_key_agru, aaus_key_aaus";

        /// <summary>
        /// Entry i names SQL column i + 2: index 0 is lief_kurz as Hersteller and index 4 is
        /// aaus_farbe as Farbe. A new column needs its entry at the same place.
        /// </summary>
        private static readonly Artikeleigenschaft[] _Eigenschaften =
        {
            Artikeleigenschaft.Hersteller, Artikeleigenschaft.Warengruppe, Artikeleigenschaft.Branche, Artikeleigenschaft.Erlebnis,
            Artikeleigenschaft.Farbe, Artikeleigenschaft.Material, Artikeleigenschaft.Form, Artikeleigenschaft.Weite,
            Artikeleigenschaft.Absatz, Artikeleigenschaft.Futter, Artikeleigenschaft.Sohle
        };

        public IList<ManuellerArtikel> Ermittle(ServerParameter serverParameter, DateTime? datum)
        {
            _PruefeServerParameter(serverParameter);
            var artikelliste = new List<ManuellerArtikel>();
            // Without a date, DateTime.MinValue lets every article through the creation-date
            // condition.
            var parameter = new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant }, { "@Datum", datum ?? DateTime.MinValue } };
            DbZugriff.LiesDaten(_Sql, parameter, reader =>
            {
                while (reader.Read())
                {
                    // Key is the article key, so several executions of one article give several
                    // objects with the same Key.
                    var artikel = new ManuellerArtikel { Key = reader.GetInt32(0), Bildname = reader.IsDBNull(1) ? null : reader.GetString(1) };
                    for (var i = 0; i < _Eigenschaften.Length; i++)
                    {
                        // NULL columns add no property, and each column is read with GetString, so
                        // every property column must be text.
                        if (!reader.IsDBNull(i + 2))
                        {
                            artikel.Eigenschaften.Add(new ManuellerArtikelEigenschaft { Typ = _Eigenschaften[i].ToString(), Wert = reader.GetString(i + 2) });
                        }
                    }
                    artikelliste.Add(artikel);
                }
            });
            return artikelliste;
        }
    }
}
