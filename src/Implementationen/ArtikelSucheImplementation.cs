/*
 * Runs two raw SQL searches over agru joined with aaus, using a fresh DbZugriff from
 * DatenzugriffFabrik on each call, and turns each result row into an ArtikelSuche. Every row is
 * one variant, so an article with several matching variants appears once per variant. The Vedes
 * search also matches attr numbers and manufacturer numbers for a given supplier. The other search
 * matches the article number parsed from the input, or a supplier article number, and caps the
 * number of rows.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die nicht geloeschten Artikel des Mandanten mit der Artikelnummer, der Vedes-Nummer oder der Hersteller-Nummer des Lieferanten.</summary>
    public class ArtikelSucheImplementation : IArtikelSucheService
    {
        /// <summary>
        /// The LEFT JOIN keeps variants that have no attr row, whose Vedes number then reads back
        /// as null; a null search argument becomes NULL, and that criterion never matches.
        /// </summary>
        private const string _SqlVedes =
            "SELECT agru_key_agru, agru_anr, agru_matchcode, aaus_key_aaus, attr_vedes_lieferantenanr FROM dbo.agru"
            + " JOIN dbo.aaus ON aaus_mandant = agru_mandant AND aaus_key_agru = agru_key_agru"
            + " LEFT JOIN dbo.attr ON attr_mandant = aaus_mandant AND attr_key_agru = aaus_key_agru AND attr_key_aaus = aaus_key_aaus"
            + " WHERE agru_mandant = @Mandant AND agru_deldat IS NULL AND (agru_anr = @Anr OR attr_vedes_lieferantenanr = @VedesAnr"
            + " OR (aaus_lianr = @HerstellerAnr AND agru_key_lief = @KeyLief)) ORDER BY agru_key_agru, aaus_key_aaus";

        private const string _SqlArtikelnummer =
            "SELECT agru_key_agru, agru_anr, agru_matchcode, agru_gg, agru_libez, aaus_key_aaus FROM dbo.agru"
            + " JOIN dbo.aaus ON aaus_mandant = agru_mandant AND aaus_key_agru = agru_key_agru"
            + " WHERE agru_mandant = @Mandant AND agru_deldat IS NULL AND (agru_anr = @Anr OR (@LiAnr <> '' AND aaus_lianr = @LiAnr))"
            + " ORDER BY agru_key_agru, aaus_key_aaus LIMIT @Anzahl";

        public IList<ArtikelSuche> HoleSuchergebnisFuerVedes(ServerParameter serverParameter, string anr, string vedesAnr, string herstellerAnr, int keyLief)
        {
            var ergebnis = new List<ArtikelSuche>();
            // Null strings are passed as DBNull, so the parameter carries a database NULL.
            var parameter = new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant },
                { "@Anr", (object)anr ?? DBNull.Value },
                { "@VedesAnr", (object)vedesAnr ?? DBNull.Value },
                { "@HerstellerAnr", (object)herstellerAnr ?? DBNull.Value },
                { "@KeyLief", keyLief }
            };
            DatenzugriffFabrik.ErzeugeDbZugriff().LiesDaten(_SqlVedes, parameter, reader =>
            {
                while (reader.Read())
                {
                    // A NULL matchcode reads as 0, and "as string" turns DBNull text columns into
                    // null.
                    ergebnis.Add(new ArtikelSuche
                    {
                        agru_key_agru = Convert.ToInt32(reader["agru_key_agru"]),
                        agru_anr = reader["agru_anr"] as string,
                        agru_matchcode = reader["agru_matchcode"] == DBNull.Value ? 0 : Convert.ToInt32(reader["agru_matchcode"]),
                        aaus_key_aaus = Convert.ToInt32(reader["aaus_key_aaus"]),
                        attr_vedes_lieferantenanr = reader["attr_vedes_lieferantenanr"] as string
                    });
                }
            });
            return ergebnis;
        }

        /// <summary>Die Artikel zur Artikelnummer einer Eingabe [Menge*]Artikelnummer[+Groesse] oder zur Lieferanten-Artikelnummer.</summary>
        public IList<ArtikelSuche> HoleSuchergebnisViaArtikelnummer(ServerParameter serverParameter, string lieferantenArtikelnummer, string eingabe, int maximaleAnzahlTreffer)
        {
            var eingabeBearbeiter = new ArtikelEingabeBearbeiter();
            // Only the article-number part is searched; the quantity and size in the input are
            // ignored.
            eingabeBearbeiter.ZerlegeArtikelEingabe(eingabe);
            var ergebnis = new List<ArtikelSuche>();
            // A null supplier number becomes an empty string, which the SQL guard then treats as
            // absent.
            var parameter = new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@Anr", eingabeBearbeiter.Artikelnummer },
                { "@LiAnr", lieferantenArtikelnummer ?? string.Empty }, { "@Anzahl", maximaleAnzahlTreffer }
            };
            DatenzugriffFabrik.ErzeugeDbZugriff().LiesDaten(_SqlArtikelnummer, parameter, reader =>
            {
                while (reader.Read())
                {
                    ergebnis.Add(new ArtikelSuche
                    {
                        agru_key_agru = Convert.ToInt32(reader["agru_key_agru"]),
                        agru_anr = reader["agru_anr"] as string,
                        agru_matchcode = reader["agru_matchcode"] == DBNull.Value ? 0 : Convert.ToInt32(reader["agru_matchcode"]),
                        agru_gg = reader["agru_gg"] as string,
                        agru_libez = reader["agru_libez"] as string,
                        aaus_key_aaus = Convert.ToInt32(reader["aaus_key_aaus"])
                    });
                }
            });
            return ergebnis;
        }
    }
}
