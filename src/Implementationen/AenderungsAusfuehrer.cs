/*
 * Aendere walks the changes in order and logs each one. For each change with a Bkor it builds and
 * runs an UPDATE whose WHERE form depends on the old value and the retroactive flag. Only after
 * the loop does _Drucke create the requested jobs, once for the variant. Initialisiere passes one
 * IDbZugriff to both this class and the injected print-job creator; the UPDATE alone falls back to
 * a DbZugriff from DatenzugriffFabrik when none was set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace Implementationen
{
    /// <summary>
    /// Fuehrt die Aenderungen einer Ausfuehrung eines Artikels aus: jede wird protokolliert; eine mit Bkor (Groessengang, Lieferant)
    /// schreibt ihre Spalte in den Buchungen (bkor) der Ausfuehrung vom alten auf den neuen Wert um, rueckwirkend alle, sonst die ab heute.
    /// Etiketten (fuer den Lagerbestand) und Karteikarte, die AenderungsInfo verlangt, gehen als Druckjobs (drjo) an den Druckclient.
    /// </summary>
    public class AenderungsAusfuehrer : IAenderungsAusfuehrer
    {
        /// <summary>
        /// Set by Initialisiere, or created from DatenzugriffFabrik on the first update if it is
        /// still null.
        /// </summary>
        protected IDbZugriff _DbZugriff;
        private readonly IDruckjobErzeuger _DruckjobErzeuger;

        public AenderungsAusfuehrer() : this(new DruckjobErzeuger())
        {
        }

        public AenderungsAusfuehrer(IDruckjobErzeuger druckjobErzeuger)
        {
            _DruckjobErzeuger = druckjobErzeuger;
        }

        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
            _DruckjobErzeuger.Initialisiere(dbZugriff);
        }

        public FehlerObjekt Aendere(ServerParameter serverParameter, int keyAgru, byte keyAaus, IList<Aenderung> aenderungen, AenderungsInfo info)
        {
            // A null info means no retroactive update and, in _Drucke, no printing.
            var rueckwirkend = info != null && info.Rueckwirkend;
            // A null list counts as empty and null entries are skipped; each change is logged
            // before its update, so a change whose update fails is still logged.
            foreach (var aenderung in (aenderungen ?? new List<Aenderung>()).Where(x => x != null))
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Information,
                    string.Format("Artikel {0}/{1}: {2}{3}", keyAgru, keyAaus, aenderung, rueckwirkend ? " (rueckwirkend)" : string.Empty),
                    serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                if (aenderung.Bkor != null)
                {
                    _SchreibeBuchungenUm(serverParameter, keyAgru, keyAaus, aenderung.Bkor, rueckwirkend);
                }
            }
            // Printing runs once after all changes, even when the list was empty.
            return _Drucke(serverParameter, keyAgru, keyAaus, info);
        }

        private void _SchreibeBuchungenUm(ServerParameter serverParameter, int keyAgru, byte keyAaus, BkorAenderung bkor, bool rueckwirkend)
        {
            // alterWert decides the WHERE form: DBNull gives IS NULL, because in SQL a comparison
            // with NULL never matches.
            var alterWert = _Wert(bkor.Feldname, bkor.AlterWert);
            // Without rueckwirkend only rows dated on or after today's date change; e.g. old "17"
            // and new "23" on a bkor_key_ column touch only rows holding 17 from today on.
            var sql = "UPDATE dbo.bkor SET " + bkor.Feldname + " = @NeuerWert WHERE bkor_mandant = @Mandant AND bkor_key_agru = @KeyAgru AND bkor_key_aaus = @KeyAaus AND "
                      + bkor.Feldname + (alterWert == DBNull.Value ? " IS NULL" : " = @AlterWert") + (rueckwirkend ? string.Empty : " AND bkor_datum >= @Ab");
            (_DbZugriff ?? (_DbZugriff = DatenzugriffFabrik.ErzeugeDbZugriff())).FuehreBefehlAus(sql, new Dictionary<string, object>
            {
                { "@NeuerWert", _Wert(bkor.Feldname, bkor.NeuerWert) }, { "@AlterWert", alterWert }, { "@Mandant", serverParameter.Mandant },
                { "@KeyAgru", keyAgru }, { "@KeyAaus", (short)keyAaus }, { "@Ab", DatumsBereitsteller.Jetzt().Date }
            });
        }

        /// <summary>Der Wert, wie ArtikelVergleicher ihn als Text uebergibt, im Typ der Spalte: Schluessel (bkor_key_…) sind Zahlen.</summary>
        private static object _Wert(string feldname, string wert)
        {
            // Null or empty text means no value and becomes DBNull.
            if (string.IsNullOrEmpty(wert))
            {
                return DBNull.Value;
            }
            // Columns starting with bkor_key_ are parsed invariantly, so "17" becomes the int 17
            // and non-numeric text throws a FormatException; other columns keep the string.
            return feldname.StartsWith("bkor_key_", StringComparison.Ordinal) ? (object)int.Parse(wert, CultureInfo.InvariantCulture) : wert;
        }

        private FehlerObjekt _Drucke(ServerParameter serverParameter, int keyAgru, byte keyAaus, AenderungsInfo info)
        {
            var fehler = new FehlerObjekt();
            // When nothing is requested, an empty FehlerObjekt is returned without creating jobs.
            if (info == null || !(info.Etiketten || info.Karteikarten))
            {
                return fehler;
            }
            // One print request for the variant serves both job kinds; DruckeKarteiKarte carries
            // the card flag into it.
            var druck = new List<IBuchung> { new BuchungDruck { Parameter = serverParameter, KeyAgru = keyAgru, KeyAaus = keyAaus, DruckeKarteiKarte = info.Karteikarten } };
            if (info.Etiketten)
            {
                // Errors from both job kinds are collected in one FehlerObjekt instead of stopping
                // at the first.
                fehler.AddRange(_DruckjobErzeuger.ErzeugeEtikettenDruckJobsFuerBestand(druck, 2, 0, null));
            }
            if (info.Karteikarten)
            {
                fehler.AddRange(_DruckjobErzeuger.Erzeuge(druck, 1, null));
            }
            return fehler;
        }
    }
}
