/*
 * Reads transfer positions, one row per size of a transfer delivery note, with article, maker,
 * size text and the sending and receiving branches. They can be selected by a list of note
 * numbers, a single note from the filter parameters, or position keys. Every lookup builds a
 * filter list and runs the one shared query through _Hole, which first resets
 * AktuelleFehlermeldungen. ErmittleUndSchreibeDaten reuses the filter-parameter lookup and writes
 * the rows to a CSV file.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ElvoNex.Tools.CsvExport;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Transferpositionen: je Groesse (lsbp) eines Artikellieferscheins (lsbk) mit Artikel, Hersteller, Groessentext und den
    /// Filialen. Empfangen ist das Buchungsdatum einer eingebuchten Position; Tage zaehlen von der Anlage bis zum Empfang oder heute.
    /// </summary>
    public class TrfsPositionMapper : DatenMapper<TrfsPosition>, ITrfsPositionMapper
    {
        /// <summary>
        /// The lateral subquery yields lsbp_budat only when the status equals Eingebucht, whose
        /// numeric value is placed into the SQL text; otherwise Empfangen is null. Tage subtracts
        /// the creation date from that date, or from today when it is null. Example: created on day
        /// 1 and booked in on day 5 gives 4; still not booked on day 9 gives 8.
        /// </summary>
        private static readonly string _SqlTransferPositionen = @"
SELECT lsbp_key_lsbp                 AS KeyLsbp,
       lsbk_nummer                   AS ArtikelLieferscheinnummer,
       lsbk_paket                    AS PaketLieferscheinnummer,
       COALESCE(lief_kurz, '')       AS Hersteller,
       aaus_lianr                    AS Herstellerartikelnummer,
       agru_anr                      AS Artikelnummer,
       agru_limod                    AS Modell,
       COALESCE(grps_groesse, '')    AS Groesse,
       von.fili_kurz                 AS VonFiliale,
       an.fili_kurz                  AS AnFiliale,
       von.fili_fili                 AS VonFiliFili,
       an.fili_fili                  AS AnFiliFili,
       lsbk_userid                   AS Benutzer,
       lsbp_status                   AS StatusTransfer,
       lsbk_anlage                   AS AnlageDatum,
       lsbp_budat                    AS Buchungsdatum,
       empfang.datum                 AS Empfangen,
       CAST(COALESCE(empfang.datum, now()) AS date) - CAST(lsbk_anlage AS date) AS Tage,
       lsbp_menge                    AS Menge,
       lsbp_menge_offen              AS Offen,
       aaus_bild_name                AS Bildname
  FROM dbo.lsbp WITH (NOLOCK)
  JOIN dbo.lsbk WITH (NOLOCK)
    ON lsbk_mandant  = lsbp_mandant
   AND lsbk_key_lsbk = lsbp_key_lsbk
  JOIN dbo.agru WITH (NOLOCK)
    ON agru_mandant  = lsbp_mandant
   AND agru_key_agru = lsbp_key_agru
  JOIN dbo.aaus WITH (NOLOCK)
    ON aaus_mandant  = lsbp_mandant
   AND aaus_key_agru = lsbp_key_agru
   AND aaus_key_aaus = lsbp_key_aaus
  LEFT JOIN dbo.lief WITH (NOLOCK)
    ON lief_mandant  = agru_mandant
   AND lief_key_lief = agru_key_lief
  LEFT JOIN dbo.grps WITH (NOLOCK)
    ON grps_mandant = agru_mandant
   AND grps_gg      = agru_gg
   AND grps_pos_ref = lsbp_pos_ref
  LEFT JOIN dbo.fili von WITH (NOLOCK)
    ON von.fili_mandant  = lsbp_mandant
   AND von.fili_key_fili = lsbp_von_key_fili
  LEFT JOIN dbo.fili an WITH (NOLOCK)
    ON an.fili_mandant  = lsbp_mandant
   AND an.fili_key_fili = lsbp_an_key_fili
  LEFT JOIN LATERAL (SELECT lsbp_budat AS datum WHERE lsbp_status = " + (short)StatusTransfer.Eingebucht + @") empfang ON TRUE
 WHERE lsbp_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY lsbk_nummer, lsbp_pos_ref";

        public ObservableCollection<TrfsPosition> HoleAlleTransferPositionenFuer(ServerParameter serverParameter, List<string> belegnummern)
        {
            // A null list becomes empty. The IN criterion is checked against both the note number
            // and the parcel number.
            return _Hole(serverParameter, _BelegFilter(Operator.SelectIn, belegnummern ?? new List<string>()));
        }

        public ObservableCollection<TrfsPosition> HoleAlleTransferPositionenFuer(ServerParameter serverParameter, TrfsAuswahlFilterParameter filterParameter)
        {
            var belegnummer = filterParameter == null ? null : filterParameter.Belegnummer;
            // Without filter parameters or a note number, no criterion is added, leaving only the
            // client condition of the query.
            return _Hole(serverParameter, string.IsNullOrEmpty(belegnummer) ? new List<Filterkriterium>() : _BelegFilter(Operator.Gleich, belegnummer));
        }

        public ObservableCollection<TrfsPosition> HoleTransferPositionenFuer(ServerParameter serverParameter, IList<TrfsPosition> positionen)
        {
            // Reloads the given positions by their lsbp keys. Unlike the other overloads, a null
            // list throws here.
            return _Hole(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.SelectIn, "lsbp_key_lsbp", positionen.Select(x => x.KeyLsbp).ToList()));
        }

        /// <summary>Schreibt die ausgewaehlten Transferpositionen als CSV (Trenner ";", mit Kopfzeile) in die Datei; ohne Dateinamen nichts.</summary>
        public void ErmittleUndSchreibeDaten(ServerParameter serverParameter, TrfsAuswahlFilterParameter filterParameter, string dateiname)
        {
            // Without a file name there is no query and no file.
            if (string.IsNullOrEmpty(dateiname))
            {
                return;
            }
            // Status is the renamed StatusTransfer. Dates are formatted as yyyy-MM-dd, and null
            // dates stay null.
            var zeilen = HoleAlleTransferPositionenFuer(serverParameter, filterParameter).Select(x => new
            {
                x.ArtikelLieferscheinnummer, x.PaketLieferscheinnummer, x.Artikelnummer, x.Hersteller, x.Herstellerartikelnummer, x.Modell,
                x.Groesse, x.VonFiliale, x.AnFiliale, x.Benutzer, Status = x.StatusTransfer,
                AnlageDatum = x.AnlageDatum?.ToString("yyyy-MM-dd"), Empfangen = x.Empfangen?.ToString("yyyy-MM-dd"), x.Menge, x.Offen
            });
            // Creates the target folder when it is missing before the file is written.
            Directory.CreateDirectory(Path.GetDirectoryName(dateiname));
            _Schreibe(zeilen, dateiname);
        }

        private static void _Schreibe<TZeile>(IEnumerable<TZeile> zeilen, string dateiname)
        {
            new CsvDateiErsteller<TZeile>().Erstelle(zeilen, dateiname);
        }

        /// <summary>
        /// Puts two Oder criteria under one parent criterion. A row then matches when either its
        /// note number or its parcel number fits the given value or list.
        /// </summary>
        private static List<Filterkriterium> _BelegFilter(Operator @operator, object belege)
        {
            return new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    FilterListe = new List<Filterkriterium>
                    {
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, @operator, "lsbk_nummer", belege),
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, @operator, "lsbk_paket", belege)
                    }
                }
            };
        }

        private ObservableCollection<TrfsPosition> _Hole(ServerParameter serverParameter, IList<Filterkriterium> filter)
        {
            // Resets the messages before each read so that entries from an earlier call do not
            // stay.
            AktuelleFehlermeldungen = new FehlerObjekt();
            return _HoleAlleFuerFilter(serverParameter, filter, _SqlTransferPositionen);
        }
    }
}
