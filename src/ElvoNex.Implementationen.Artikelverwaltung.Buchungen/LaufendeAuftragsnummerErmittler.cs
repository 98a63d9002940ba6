/*
 * Produces an order number that is not yet used in the Bkop data. The given number is first cut
 * with KuerzeAuf(20) and returned as is if no row has it as bkop_auftragsnr. Otherwise it is cut
 * to 15 characters, trailing blanks are removed, and a four-digit running suffix such as _0001 is
 * appended. The next suffix is derived from the last stored number for that base, supplied by the
 * Bkop service; suffixes that themselves contain an underscore are skipped by reloading all
 * numbers for the base. The parameter and number are kept in fields for the private helpers, so
 * each call overwrites the previous values.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using Implementationen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
    public class LaufendeAuftragsnummerErmittler : ILaufendeAuftragsnummerErmittler
    {
        /// <summary>
        /// Pads the running number to at least four digits; from 10000 on, the format simply yields
        /// more digits.
        /// </summary>
        private const string _Format = "0000";
        private readonly IBkopService _BkopImplementation;
        private string _Auftragsnummer;
        private ServerParameter _ServerParameter;

        public LaufendeAuftragsnummerErmittler()
            : this( new ElvoNex.Implementationen.Buchungen.BkopImplementation())
        {
        }

        public LaufendeAuftragsnummerErmittler(IBkopService bkopImplementation)
        {
            _BkopImplementation = bkopImplementation;
        }


        /// <summary>
        /// Prüft ob die AUftragsnummer bereits in der Datenbank vorhanden ist und
        /// erzeugt ggf eine neue 
        /// </summary>
        /// <param name="parameter">Server Parameter</param>
        /// <param name="nummer">Die Auftragsnummer</param>
        /// <returns>Die Auftragsnummer gekürzt auf 20 Stellen, ggf auf 15 Stellen gekürzt und um eine laufende Nummer _0001 usw. ergänzt</returns>
        public string ErzeugeEindeutigeAuftragsnummer(ServerParameter parameter, string nummer)
        {
            _ServerParameter = parameter;
            _Auftragsnummer = nummer;

            string ausgangsauftragsnummer = _Auftragsnummer.KuerzeAuf(20);
            if (_IstEindeutig(ausgangsauftragsnummer))
            {
                return ausgangsauftragsnummer;
            }

            return _ErgaenzeAuftragsnummerUmLaufendeNummer();
        }

        /// <summary>
        /// Hands the database access to the Bkop service, which performs all lookups of this class.
        /// </summary>
        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            _BkopImplementation.InitialisiereImplementation(dbZugriff);
        }

        private string _ErgaenzeAuftragsnummerUmLaufendeNummer()
        {
            var auftragsnummer = _Auftragsnummer;
            // Cutting to 15 leaves room for the underscore and four digits within 20 characters.
            auftragsnummer = auftragsnummer.KuerzeAuf(15).TrimEnd();
            return _ErzeugeLaufendeNummer(auftragsnummer);
        }

        private string _ErzeugeLaufendeNummer(string auftragsnummer)
        {
            // Null means no number exists yet for the base, which gives base_0001.
            var letzteAuftragsnummer = _BkopImplementation.HoleLetzteAuftragsnummer(_ServerParameter, auftragsnummer);
            if (letzteAuftragsnummer == null)
            {
                return auftragsnummer + "_0001";
            }

            // Upper-cased so the ordinal searches below, which also upper-case the base, match
            // regardless of case; the returned number still keeps the base in its given case.
            letzteAuftragsnummer = letzteAuftragsnummer.ToUpper();
            // If the last number does not contain the base, or equals it exactly, the result is
            // the last number cut to 15 plus _0001.
            if (_IstDieAuftragsnummerNichtEnthalten(auftragsnummer, letzteAuftragsnummer))
            {
                return _AuftragsnummerErgaenztUmErsteNummer(letzteAuftragsnummer);
            }

            if (letzteAuftragsnummer == auftragsnummer.ToUpper())
            {
                return _AuftragsnummerErgaenztUmErsteNummer(letzteAuftragsnummer);
            }

            letzteAuftragsnummer = _BehandleZusaetzlicheUnterstriche(auftragsnummer, letzteAuftragsnummer);

            return _ErzeugeNeueAuftragsNummer(auftragsnummer, letzteAuftragsnummer);

        }

        private static string _ErzeugeNeueAuftragsNummer(string auftragsnummer, string letzteAuftragsnummer)
        {
            // Example: base ABC and last ABC_0007 give startIndex 0, nummerStart 4 (skipping the
            // separator), the text 0007, running number 8 and the result ABC_0008. A suffix that
            // is not an integer restarts at 0001.
            int startIndex = letzteAuftragsnummer.IndexOf(auftragsnummer.ToUpper(), System.StringComparison.Ordinal);

            int lfdNummer;
            int nummerStart = startIndex + auftragsnummer.Length + 1;
            int laenge = letzteAuftragsnummer.Length - nummerStart;
            if (!int.TryParse(letzteAuftragsnummer.Substring(nummerStart, laenge), out lfdNummer))
            {
                lfdNummer = 0;
            }
            lfdNummer++;
            
            return auftragsnummer + "_" + lfdNummer.ToString(_Format);
        }

        private string _BehandleZusaetzlicheUnterstriche(string auftragsnummer, string letzteAuftragsnummer)
        {
            int startIndex = letzteAuftragsnummer.IndexOf(auftragsnummer.ToUpper(), System.StringComparison.Ordinal);
            var lfdnr = letzteAuftragsnummer.Substring(startIndex + auftragsnummer.Length + 1);
            
            // A suffix with its own underscore, such as 0003_X in ABC_0003_X, is not a plain
            // running number. All numbers for the base are reloaded, those with an underscore
            // after the separator are dropped, and the one with the highest numeric suffix is
            // used. For example, ABC_0002, ABC_0005 and ABC_0003_X leave ABC_0005, so the next
            // number is ABC_0006. With no candidate left, base_0000 leads to base_0001.
            if (lfdnr.IndexOf('_') != -1)
            {
                var alleMitAuftragsnummer = _BkopImplementation.HoleAuftragsnummern(_ServerParameter, auftragsnummer);
                // The suffix offset found in the last number is applied unchanged to every
                // reloaded number.
                var auftrageOhneUnterstrichInLaufendeNummer = alleMitAuftragsnummer.Where(a => a.Substring(startIndex + auftragsnummer.Length + 1).IndexOf("_", System.StringComparison.Ordinal) == -1);
                alleMitAuftragsnummer = auftrageOhneUnterstrichInLaufendeNummer.OrderByDescending(a => _SortiereAutraegeNachLaufendeNummer(a.Substring(startIndex + auftragsnummer.Length + 1))).ToList();
                letzteAuftragsnummer = alleMitAuftragsnummer.FirstOrDefault() ?? auftragsnummer + "_0000";
            }
            return letzteAuftragsnummer;
        }

        /// <summary>
        /// Sort key for the suffix; text that is not an integer counts as 0.
        /// </summary>
        private int _SortiereAutraegeNachLaufendeNummer(string lfdnr)
        {
            int laufendeZahl;
            if (int.TryParse(lfdnr, out laufendeZahl))
            {
                return laufendeZahl;
            }
            return 0;
        }

        private static bool _IstDieAuftragsnummerNichtEnthalten(string auftragsnummer, string letzteAuftragsnummer)
        {
            return letzteAuftragsnummer.IndexOf(auftragsnummer.ToUpper(), System.StringComparison.Ordinal) == -1;
        }

        private string _AuftragsnummerErgaenztUmErsteNummer(string letzteAuftragsnummer)
        {
            letzteAuftragsnummer = letzteAuftragsnummer.KuerzeAuf(15);
            return letzteAuftragsnummer + "_0001";
        }

        private bool _IstEindeutig(string auftragsnummer)
        {
            // A number counts as unique when the filter finds no row; a null result counts as
            // unique too.
            var bkopList = _BkopImplementation.HoleAlleFuerFilter(_ServerParameter, _ErstelleFilterFuerAuftragsnummer(auftragsnummer));

            return bkopList == null || !bkopList.Any();
        }

        private IList<Filterkriterium> _ErstelleFilterFuerAuftragsnummer(string auftragsnummer)
        {
            var filters = new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Tabelle,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "bkop_auftragsnr",
                    Wert = auftragsnummer
                }
            };
            return filters;
        }
    }
}
