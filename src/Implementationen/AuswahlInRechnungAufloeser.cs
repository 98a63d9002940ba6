/*
 * Turns the selected positions of Auswahl objects into invoice documents, all inside one
 * transaction callback. Each group that has selected positions produces one blgk header and one
 * blgp row per selected position, and closes the matching awal row. The new document key and
 * number are written back onto every Auswahl of the group and collected in the result's key list.
 * That list is emptied again when the callback reports any error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Stellt die ausgewaehlten Positionen von Auswahlen in Rechnung, in einer Transaktion: je Auswahl (zusammengefasst: eine fuer alle)
    /// ein Beleg (blgk, Nummer "R" + Schluessel) der Filiale keyFili (0: die der Auswahl) mit seinen Positionen (blgp); die
    /// berechneten awal-Zeilen werden erledigt. Der Betrag: die Artikel abzueglich der Anzahlungen (Artikel 0, Groesse 255). Die Auswahlen erhalten Belegschluessel und -nummer.
    /// </summary>
    public class AuswahlInRechnungAufloeser : IAuswahlInRechnungAufloeser
    {
        /// <summary>
        /// The next header key is the mandant's highest blgk key plus one, or 1 for the first
        /// document, computed in the same statement. RETURNING hands it back. Example: highest key
        /// 41 gives key 42 and document number 'R42'.
        /// </summary>
        private const string _SqlKopf = @"
INSERT INTO dbo.blgk (blgk_mandant, blgk_key_blgk, blgk_belegnummer, blgk_key_fili, blgk_key_kund, blgk_datum, blgk_betrag)
SELECT @Mandant, k, 'R' || k, @KeyFili, @KeyKund, now(), @Betrag
  FROM (SELECT COALESCE(MAX(blgk_key_blgk), 0) + 1 AS k FROM dbo.blgk WHERE blgk_mandant = @Mandant) n
RETURNING blgk_key_blgk";

        /// <summary>
        /// Each position key is likewise the mandant's highest blgp key plus one, so positions are
        /// numbered per mandant, not per document.
        /// </summary>
        private const string _SqlPosition = @"
INSERT INTO dbo.blgp (blgp_mandant, blgp_key_blgp, blgp_key_blgk, blgp_key_agru, blgp_key_aaus, blgp_pos_ref, blgp_menge, blgp_vk_akt, blgp_vk_soll)
SELECT @Mandant, COALESCE(MAX(blgp_key_blgp), 0) + 1, @KeyBlgk, @KeyAgru, @KeyAaus, @PosRef, @Menge, @VkAkt, @VkSoll FROM dbo.blgp WHERE blgp_mandant = @Mandant";

        /// <summary>
        /// Closes the one sales row identified by branch, till, till start, receipt number and
        /// receipt position: it is no longer open, its open quantity becomes 0 and it stores the
        /// document number.
        /// </summary>
        private const string _SqlAwal = @"
UPDATE dbo.awal SET awal_offen = false, awal_menge_offen = 0, awal_belegnummer = @BelegNummer
 WHERE awal_mandant = @Mandant AND awal_key_fili = @KeyFili AND awal_kasse = @Kasse AND awal_key_kast = @KeyKast
   AND awal_bonnr = @BonNr AND awal_bonpos = @BonPos";

        private readonly IDbSessionFactory _SessionFactory;

        /// <summary>
        /// Default wiring creates a new DbSessionFactory.
        /// </summary>
        public AuswahlInRechnungAufloeser() : this(new DbSessionFactory())
        {
        }

        public AuswahlInRechnungAufloeser(IDbSessionFactory sessionFactory)
        {
            _SessionFactory = sessionFactory;
        }

        public ErgebnisListe Erstelle(ServerParameter parameter, IList<Auswahl> auswahlen, int keyFili, bool auswahlenZusammenfassen)
        {
            if (parameter == null) throw new ArgumentNullException(nameof(parameter));
            if (auswahlen == null) throw new ArgumentNullException(nameof(auswahlen));
            var ergebnis = new ErgebnisListe { Fehler = new FehlerObjekt(), SchluesselListe = new List<int>() };
            // With zusammenfassen, all Auswahlen form one group and give a single document;
            // otherwise each Auswahl gets its own. An empty auswahlen list yields one empty group,
            // which the Count filter skips, so nothing is written.
            var gruppen = auswahlenZusammenfassen
                ? new List<List<Auswahl>> { auswahlen.ToList() }
                : auswahlen.Select(x => new List<Auswahl> { x }).ToList();
            // Every group is processed inside this single callback, and the FehlerObjekt it
            // returns becomes the result's error.
            ergebnis.Fehler = _SessionFactory.CreateSession().FuehreInTransaktionAus(dbZugriff =>
            {
                var fehler = new FehlerObjekt();
                foreach (var gruppe in gruppen.Where(x => x.Count > 0))
                {
                    var positionen = gruppe.SelectMany(a => a.Positionen.Where(p => p.Ausgewaehlt).Select(p => new { Auswahl = a, Position = p })).ToList();
                    // A group with no selected position records an error naming the first
                    // Auswahl's receipt number and is skipped. Later groups are still processed,
                    // but the error empties the key list at the end.
                    if (positionen.Count == 0)
                    {
                        fehler.Add("Die Auswahl " + gruppe[0].Bon + " hat keine ausgewaehlte Position.");
                        continue;
                    }
                    // The branch is keyFili when positive, otherwise the first Auswahl's branch;
                    // the customer always comes from the first Auswahl. The amount sums Menge ×
                    // VkWert, with payments counted negative. Example: article 2 × 30 and payment
                    // 1 × 20 give 60 − 20 = 40.
                    var keyBlgk = Convert.ToInt32(dbZugriff.HoleSkalar(_SqlKopf, new Dictionary<string, object>
                    {
                        { "@Mandant", parameter.Mandant }, { "@KeyFili", keyFili > 0 ? keyFili : gruppe[0].KeyFili },
                        { "@KeyKund", gruppe[0].KeyKund }, { "@Betrag", positionen.Sum(x => (_IstZahlung(x.Position) ? -1 : 1) * x.Position.Menge * x.Position.VkWert) }
                    }));
                    // Built in the same 'R' + key form as the SQL, so awal rows and Auswahl
                    // objects get the number stored in blgk.
                    var belegNummer = "R" + keyBlgk;
                    foreach (var eintrag in positionen)
                    {
                        var p = eintrag.Position;
                        dbZugriff.FuehreBefehlAus(_SqlPosition, new Dictionary<string, object>
                        {
                            { "@Mandant", parameter.Mandant }, { "@KeyBlgk", keyBlgk }, { "@KeyAgru", p.KeyAgru },
                            { "@KeyAaus", (short)p.KeyAaus }, { "@PosRef", (short)p.PosRef }, { "@Menge", p.Menge }, { "@VkAkt", p.VkWert }, { "@VkSoll", p.VkSoll }
                        });
                        // The awal key uses the branch of the Auswahl the position came from, not
                        // the document branch that keyFili may override.
                        dbZugriff.FuehreBefehlAus(_SqlAwal, new Dictionary<string, object>
                        {
                            { "@Mandant", parameter.Mandant }, { "@BelegNummer", belegNummer }, { "@KeyFili", eintrag.Auswahl.KeyFili },
                            { "@Kasse", (short)eintrag.Auswahl.Kasse }, { "@KeyKast", eintrag.Auswahl.Kassenstart }, { "@BonNr", eintrag.Auswahl.Bon }, { "@BonPos", p.BonPosition }
                        });
                    }
                    // Every Auswahl in the group gets the key and number, including one with no
                    // selected position.
                    foreach (var auswahl in gruppe)
                    {
                        auswahl.KeyBlgk = keyBlgk;
                        auswahl.BelegNummer = belegNummer;
                    }
                    ergebnis.SchluesselListe.Add(keyBlgk);
                }
                return fehler;
            });
            // On any error, no document keys are reported to the caller.
            if (ergebnis.Fehler.HatFehler())
            {
                ergebnis.SchluesselListe.Clear();
            }
            return ergebnis;
        }

        /// <summary>
        /// A payment position is one with KeyAgru 0 and PosRef 255; its value is subtracted from
        /// the document amount.
        /// </summary>
        private static bool _IstZahlung(AuswahlPosition position)
        {
            return position.KeyAgru == 0 && position.PosRef == 255;
        }
    }
}
