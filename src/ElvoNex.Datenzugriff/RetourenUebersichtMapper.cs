/*
 * Reads and updates return positions for the overview list. RvwUebersichtSqlErsteller builds the
 * select; MitBild and _FuerCsv decide whether aaus_bild_name is included. After MitBild changes,
 * one of the two Aktualisiere methods must run for the default select to follow, because
 * _SqlSelectAlle is only rebuilt there. The update methods write their key lists inline into an IN
 * clause and run through _FuehreAus, which replaces AktuelleFehlermeldungen first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Zeilen der Retourenuebersicht mit den Spalten der Listeneinstellung. Die Liste zeigt auf Wunsch (MitBild) den Bildnamen;
    /// der CSV-Export nie.
    /// </summary>
    public class RetourenUebersichtMapper : DatenMapper<RetourenUebersicht>, IRetourenUebersichtMapper
    {
        private readonly RvwUebersichtSqlErsteller _SqlErsteller;
        private readonly WinWaResourcenManager _ResourcenManager;
        /// <summary>
        /// Set only by the two Aktualisiere methods. After a CSV refresh it stays true until
        /// AktualisiereSqlStatements runs, which also removes the image column from
        /// HoleRetourenFuer.
        /// </summary>
        private bool _FuerCsv;

        public RetourenUebersichtMapper(RvwUebersichtSqlErsteller sqlErsteller, WinWaResourcenManager resourcenManager)
        {
            _SqlErsteller = sqlErsteller;
            _ResourcenManager = resourcenManager;
        }

        public bool MitBild { get; set; }

        public void AktualisiereSqlStatements()
        {
            _FuerCsv = false;
            _DefiniereGenerierteSqlStatements();
        }

        /// <summary>
        /// Rebuilds _SqlSelectAlle without the image column, whatever MitBild says.
        /// </summary>
        public void AktualisiereSqlStatementsFuerCsv()
        {
            _FuerCsv = true;
            _DefiniereGenerierteSqlStatements();
        }

        /// <summary>Die der Retouren, die beim Lieferanten noch offen sind (rvwp_status_lieferant = 0).</summary>
        public IList<int> HoleRvwpKeysMitStatusLieferantNichtErledigt(ServerParameter serverParameter, IList<int> keysRvwp)
        {
            var keys = new List<int>();
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            // The keys become literal integers in IN (...). An empty list gives IN (NULL), which
            // matches no row, so the result is an empty list. Rows are read in key order.
            DbZugriff.LiesDaten("SELECT rvwp_key_rvwp FROM dbo.rvwp WHERE rvwp_mandant = @Mandant AND rvwp_status_lieferant = 0 AND rvwp_key_rvwp IN ("
                    + _KeyListe(keysRvwp) + ") ORDER BY rvwp_key_rvwp", _ErstelleParameterliste(),
                r => { while (r.Read()) { keys.Add(Convert.ToInt32(r[0])); } });
            return keys;
        }

        /// <summary>Erfasst die Antwort des Lieferanten (ohne Bestandsbuchung): erledigt, Antwortart, Antwortdatum; der Kunde gilt als benachrichtigt, wenn angegeben.
        /// Der Gutschriftswert ist vorher vom GutschriftVerteiler auf die Positionen verteilt; steht dort noch keiner, bekommt die Position ihn.</summary>
        public FehlerObjekt SetzeLieferantenantwort(ServerParameter serverParameter, IList<int> keysRvwp, decimal gutschriftswert, DateTime datum, short lieferantenAntwort, bool kundeIstBenachrichtigt)
        {
            // Only rows still at supplier status 0 are touched, so a second call with the same
            // keys changes nothing. @Datum fills both the answer date and the completion date. The
            // credit value only fills positions still at 0: a stored 12.50 stays, a 0 becomes
            // gutschriftswert. rvwp_status_kunde becomes 1 only when kundeIstBenachrichtigt is
            // true; otherwise it keeps its value.
            _FuehreAus(serverParameter, "UPDATE dbo.rvwp SET rvwp_status_lieferant = 1, rvwp_antwortart = @Antwort, rvwp_antwort_datum = @Datum, "
                + "rvwp_erledigungsdatum = @Datum, rvwp_gutschriftswert = CASE WHEN rvwp_gutschriftswert = 0 THEN @Gutschrift ELSE rvwp_gutschriftswert END, "
                + "rvwp_status_kunde = CASE WHEN @Kunde THEN 1 ELSE rvwp_status_kunde END "
                + "WHERE rvwp_mandant = @Mandant AND rvwp_status_lieferant = 0 AND rvwp_key_rvwp IN (" + _KeyListe(keysRvwp) + ")",
                new Dictionary<string, object> { { "@Antwort", lieferantenAntwort }, { "@Datum", datum }, { "@Gutschrift", gutschriftswert }, { "@Kunde", kundeIstBenachrichtigt } });
            // _FuehreAus replaced AktuelleFehlermeldungen with a new object before the statement
            // ran.
            return AktuelleFehlermeldungen;
        }

        /// <summary>Setzt rvwp_status_kunde der Retouren.</summary>
        public FehlerObjekt SetzeKundenStatus(ServerParameter serverParameter, IList<int> keysRvwp, short status)
        {
            // Unlike SetzeLieferantenantwort, there is no status condition: every listed key of
            // the mandant is set.
            _FuehreAus(serverParameter, "UPDATE dbo.rvwp SET rvwp_status_kunde = @Status WHERE rvwp_mandant = @Mandant AND rvwp_key_rvwp IN (" + _KeyListe(keysRvwp) + ")",
                new Dictionary<string, object> { { "@Status", status } });
            return AktuelleFehlermeldungen;
        }

        /// <summary>
        /// Formats keys for an IN list: [3, 7, 9] gives "3,7,9". An empty list gives "NULL", so the
        /// clause stays valid SQL.
        /// </summary>
        private static string _KeyListe(IList<int> keys)
        {
            return keys.Any() ? string.Join(",", keys) : "NULL";
        }

        /// <summary>
        /// Checks and stores the server parameters and replaces AktuelleFehlermeldungen. It then
        /// copies the given values onto the base parameter list, so a value with the same name
        /// overwrites the base entry.
        /// </summary>
        private void _FuehreAus(ServerParameter serverParameter, string sql, Dictionary<string, object> werte)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            AktuelleFehlermeldungen = new FehlerObjekt();
            var parameter = _ErstelleParameterliste();
            foreach (var wert in werte)
            {
                parameter[wert.Key] = wert.Value;
            }
            DbZugriff.FuehreBefehlAus(sql, parameter);
        }

        public ObservableCollection<RetourenUebersicht> HoleRetourenFuer(ServerParameter serverParameter, IList<Filterkriterium> filter, IList<Ferg> fergListe, Dictionary<int, ListenDefinition> artikellistenDefinitionen)
        {
            // Unlike the default select, this uses the caller's list settings and article list
            // definitions, and decides on the image column at call time.
            return _HoleAlleFuerFilter(serverParameter, filter, _SqlErsteller.ErstelleSql(fergListe, artikellistenDefinitionen, _MitBildname()));
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // The default select holds every column the RetListenDefinitionen know, built from one
            // Ferg per key; no article list definitions are passed.
            var alle = new RetListenDefinitionen().Keys.Select(x => new Ferg { ferg_listenreferenz = (short)x }).ToList();
            _SqlSelectAlle = _SqlErsteller.ErstelleSql(alle, null, _MitBildname());
        }

        private bool _MitBildname()
        {
            return MitBild && !_FuerCsv;
        }
    }
}
