/*
 * Books each returned-goods request in its own transaction. The still-open rvwp rows among the
 * listed keys are read, their quantities are summed per article, variant and size into abes, and
 * then the rows are marked as answered. A failed booking is rolled back and its message collected,
 * while the remaining bookings go on. Keys of committed rows gather in a list that
 * HoleGebuchteRetourenKeys returns after Buche.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Bucht die vom Lieferanten zurueckgekommenen Retouren: die noch offenen Positionen (rvwp_status_lieferant = 0) gehen mit ihrer Menge
    /// in den Bestand (abes) der Filiale KeyFiliBestand und werden mit der Lieferantenantwort erledigt; alles in einer Transaktion je Buchung.
    /// </summary>
    public class ZugangFuerRetoureImplementation : IZugangFuerRetoureService
    {
        /// <summary>
        /// Emptied at the start of each Buche, so it only holds the keys from the last call.
        /// </summary>
        private readonly List<int> _GebuchteRetourenKeys = new List<int>();

        public FehlerObjekt Buche(List<BuchungZugangFuerRetoure> buchungen)
        {
            var fehler = new FehlerObjekt();
            _GebuchteRetourenKeys.Clear();
            foreach (var buchung in buchungen)
            {
                // A key that is not a number throws here, before the try, so the exception leaves
                // Buche instead of landing in fehler. Parsing to int keeps the IN list to digits
                // and commas.
                var keys = buchung.RetourenKeys.Split(',').Select(int.Parse).ToList();
                var dbZugriff = new DbZugriff();
                var parameter = new Dictionary<string, object>
                {
                    { "@Mandant", buchung.Parameter.Mandant }, { "@Fili", buchung.KeyFiliBestand }, { "@Datum", buchung.BuchDatum },
                    { "@Antwort", buchung.Lieferantenantwort }, { "@Gutschrift", buchung.Gutschrift }, { "@Kunde", buchung.Kundeinformiert },
                    { "@Bestand", buchung.BestandGebucht }
                };
                // All three statements share this condition, so the SELECT and the INSERT must run
                // before the UPDATE, because rows with status 1 no longer match.
                var offen = "rvwp_mandant = @Mandant AND rvwp_status_lieferant = 0 AND rvwp_key_rvwp IN (" + string.Join(",", keys) + ")";
                dbZugriff.TransaktionStartet();
                try
                {
                    var gebucht = new List<int>();
                    dbZugriff.LiesDaten("SELECT rvwp_key_rvwp FROM dbo.rvwp WHERE " + offen + " ORDER BY rvwp_key_rvwp", parameter,
                        r => { while (r.Read()) { gebucht.Add(System.Convert.ToInt32(r[0])); } });
                    // PostgreSQL upsert: an existing stock row for the same branch, article,
                    // variant and size gets the summed quantity added instead of a second row
                    // being inserted.
                    dbZugriff.FuehreBefehlAus("INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand) "
                        + "SELECT @Mandant, @Fili, rvwp_key_agru, rvwp_key_aaus, rvwp_pos_ref, SUM(rvwp_menge) FROM dbo.rvwp WHERE " + offen
                        + " GROUP BY rvwp_key_agru, rvwp_key_aaus, rvwp_pos_ref "
                        + "ON CONFLICT (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref) "
                        + "DO UPDATE SET abes_m_bestand = dbo.abes.abes_m_bestand + EXCLUDED.abes_m_bestand, abes_editdat = now()", parameter);
                    // The credit value is only set where it was still 0, and the customer status
                    // only becomes 1 when @Kunde is true.
                    dbZugriff.FuehreBefehlAus("UPDATE dbo.rvwp SET rvwp_status_lieferant = 1, rvwp_antwortart = @Antwort, rvwp_antwort_datum = @Datum, "
                        + "rvwp_we_datum = @Datum, rvwp_erledigungsdatum = @Datum, rvwp_key_fili_bestand = @Fili, rvwp_bestand_gebucht = @Bestand, "
                        + "rvwp_gutschriftswert = CASE WHEN rvwp_gutschriftswert = 0 THEN @Gutschrift ELSE rvwp_gutschriftswert END, "
                        + "rvwp_status_kunde = CASE WHEN @Kunde THEN 1 ELSE rvwp_status_kunde END WHERE " + offen, parameter);
                    dbZugriff.TransaktionBeendet();
                    // Added only after the commit, so rolled-back keys are never reported.
                    _GebuchteRetourenKeys.AddRange(gebucht);
                }
                catch (System.Exception ex)
                {
                    dbZugriff.TransaktionAbbrechen();
                    fehler.Add(new Fehler { Fehlermeldung = ex.Message, Fehlernummer = FehlerNummer.Kein });
                }
            }
            return fehler;
        }

        public IList<int> HoleGebuchteRetourenKeys()
        {
            return _GebuchteRetourenKeys.ToList();
        }
    }
}
