/*
 * Works in two steps on one instance. ErmittleBestellungsdaten loads the open EDI positions of the
 * given orders into _Positionen and returns the same object. ErstelleEdiNachrichten then groups
 * those rows by order number and writes one file per order, built by _Nachricht from the rows in
 * query order. If ErstelleEdiNachrichten is called without a prior load, it only creates the
 * directory.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ElvoNex.Datenzugriff;
using ElvoNex.Exceptions;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Edifact.Export
{
    /// <summary>
    /// Schreibt fuer jede EDI-Bestellung (bkop_art_edi &gt; 0) eines Lieferanten mit EDI-Empfaenger (lief_edem_empf) eine
    /// EDIFACT-ORDERS-Datei ORDERS_{Bestellnummer}.edi in das Verzeichnis der Einstellung EdiExportVerzeichnis: je offene
    /// Position (bpag) eine LIN-Zeile mit der Artikelnummer und QTY mit der Menge. Andere Bestellungen bleiben ohne Nachricht.
    /// </summary>
    public class EdiNachrichtenFuerBestellungenErsteller : IBestellungsdatenErmittler
    {
        /// <summary>
        /// The column order is the contract with _Nachricht, which reads each row by index 0 to 5.
        /// ORDER BY keeps the positions of one order in lfd_nr order. A position qualifies only
        /// while bpag_menge exceeds the received quantity, where null counts as 0: 5 ordered and 2
        /// received passes, 5 and 5 does not.
        /// </summary>
        private const string _SqlPositionen = @"
SELECT bkop_bestnr, bkop_auftragsnr, lief_edem_empf, bpag_lfd_nr, agru_anr, bpag_menge
  FROM dbo.bkop
  JOIN dbo.lief ON lief_mandant = bkop_mandant AND lief_key_lief = bkop_key_lief
  JOIN dbo.bpag ON bpag_mandant = bkop_mandant AND bpag_bestnr = bkop_bestnr
  JOIN dbo.agru ON agru_mandant = bpag_mandant AND agru_key_agru = bpag_key_agru
 WHERE bkop_mandant = @Mandant AND bkop_bestnr = ANY(@Bestellnummern)
   AND COALESCE(bkop_art_edi, 0) > 0 AND COALESCE(lief_edem_empf, 0) > 0 AND bpag_menge - COALESCE(bpag_eing_menge, 0) > 0
 ORDER BY bkop_bestnr, bpag_lfd_nr";

        private readonly IDbZugriff _DbZugriff;
        /// <summary>
        /// Holds the rows of the last ErmittleBestellungsdaten call and is shared with
        /// ErstelleEdiNachrichten.
        /// </summary>
        private readonly List<object[]> _Positionen = new List<object[]>();

        public EdiNachrichtenFuerBestellungenErsteller() : this(new DbZugriff())
        {
        }

        public EdiNachrichtenFuerBestellungenErsteller(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public IBestellungsdatenErmittler ErmittleBestellungsdaten(ServerParameter parameter, List<int> bestellNummern)
        {
            // Cleared so that a second call on the same instance does not add to the rows of the
            // first.
            _Positionen.Clear();
            _DbZugriff.LiesDaten(_SqlPositionen, new Dictionary<string, object>
            {
                { "@Mandant", parameter.Mandant },
                { "@Bestellnummern", bestellNummern.ToArray() }
            }, reader =>
            {
                while (reader.Read())
                {
                    // Each row gets a fresh array, so reading the next row cannot overwrite an
                    // earlier one.
                    var zeile = new object[reader.FieldCount];
                    reader.GetValues(zeile);
                    _Positionen.Add(zeile);
                }
            });
            return this;
        }

        public FehlerObjekt ErstelleEdiNachrichten()
        {
            var verzeichnis = ConfigurationManager.AppSettings["EdiExportVerzeichnis"];
            if (string.IsNullOrWhiteSpace(verzeichnis))
            {
                throw new EdiExportException("Die Einstellung EdiExportVerzeichnis fehlt.");
            }
            Directory.CreateDirectory(verzeichnis);
            foreach (var bestellung in _Positionen.GroupBy(x => Convert.ToInt32(x[0], CultureInfo.InvariantCulture)))
            {
                // WriteAllText replaces an earlier file for the same order, so order 600 always
                // ends up in one ORDERS_600.edi. ASCII encoding turns characters outside ASCII
                // into '?'.
                File.WriteAllText(Path.Combine(verzeichnis, "ORDERS_" + bestellung.Key + ".edi"), _Nachricht(bestellung.Key, bestellung.ToList()), Encoding.ASCII);
            }
            return new FehlerObjekt();
        }

        private static string _Nachricht(int bestellnummer, List<object[]> positionen)
        {
            // Header values come from the first row, because order number, Auftragsnr and receiver
            // come from bkop and lief and repeat in every row of one order.
            var segmente = new List<string>
            {
                "UNH+" + bestellnummer + "+ORDERS:D:96A:UN:EAN008",
                "BGM+220+" + positionen[0][1] + "+9",
                "DTM+137:" + DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ":102",
                "NAD+SU+" + positionen[0][2] + "::9"
            };
            foreach (var position in positionen)
            {
                segmente.Add("LIN+" + position[3] + "++" + position[4] + ":SA");
                // The quantity is rounded to a whole number, so 5.000 is sent as 5.
                segmente.Add("QTY+21:" + Convert.ToDecimal(position[5], CultureInfo.InvariantCulture).ToString("0", CultureInfo.InvariantCulture));
            }
            segmente.Add("UNS+S");
            // The count includes UNH and UNT itself but not UNA. With two positions there are 4
            // header segments, 4 LIN/QTY segments and UNS, so Count is 9 and UNT carries 10.
            segmente.Add("UNT+" + (segmente.Count + 1) + "+" + bestellnummer);
            // UNA sets ':' between components, '+' between elements, '.' as decimal mark and '?'
            // as release character. Every segment ends with an apostrophe, with no line break
            // between segments.
            return "UNA:+.? '" + string.Concat(segmente.Select(x => x + "'"));
        }
    }
}
