/*
 * Runs the procedure for a warehouse return with branch transfer and collects the keys it returns.
 * _SetzeSpAufruf names the procedure, and _ErzeugeParameter turns the booking parameters into
 * database parameters. _FuehreAus runs the procedure and gathers the keys in a field, and
 * _ErzeugeRueckgabewert hands that list out. _VerarbeiteFehler builds an error result with an
 * empty key list from an exception. Because the keys live in a field, _ErzeugeRueckgabewert
 * returns the list of the latest _FuehreAus on this instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Bucht mit der Prozedur LagerRetourenFilialverschiebung eine Lagerretoure: je Groesse eine Retourenposition (rvwp), auf Wunsch
    /// (BestandReduzieren) mit dem Abgang aus dem Bestand der Filiale, die die Ware hat. Das Ergebnis sind die neuen Schluessel.
    /// </summary>
    public class AusfuehrerLagerRetourenFilialverschiebung : SpAusfuehrerBasis<IBuchungsparameterLagerRetourenFilialverschiebung, BuchungsergebnisLagerRetourenFilialverschiebung>, IAusfuehrerLagerRetourenFilialverschiebung
    {
        /// <summary>
        /// Filled by _FuehreAus and handed out unchanged by _ErzeugeRueckgabewert. It stays null
        /// until the first run.
        /// </summary>
        private List<int> _Schluessel;

        protected override void _SetzeSpAufruf()
        {
            _SpAufruf = "dbo.LagerRetourenFilialverschiebung";
        }

        protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, IBuchungsparameterLagerRetourenFilialverschiebung p)
        {
            // The client and user come from the booking parameters, not from serverParameter.
            // Mandant, Editor and KeyAaus are cast to int. PosRefs and Mengen are two parallel
            // arrays built in the order of p.Positionen, so the n-th size pairs with the n-th
            // quantity. For example, three positions give two arrays of three elements each.
            return new[]
            {
                _Abfrage.ErzeugeParameter("@Mandant", (int)p.Mandant),
                _Abfrage.ErzeugeParameter("@Editor", (int)p.Editor),
                _Abfrage.ErzeugeParameter("@VonKeyFili", p.VonKeyFili),
                _Abfrage.ErzeugeParameter("@AnKeyFili", p.AnKeyFili),
                _Abfrage.ErzeugeParameter("@KeyLief", p.KeyLief),
                _Abfrage.ErzeugeParameter("@KeyAgru", p.KeyAgru),
                _Abfrage.ErzeugeParameter("@KeyAaus", (int)p.KeyAaus),
                _Abfrage.ErzeugeParameter("@Buchungsdatum", p.Buchungsdatum),
                _Abfrage.ErzeugeParameter("@KeyPers", p.KeyPers),
                _Abfrage.ErzeugeParameter("@KundeHatErsatz", p.KundeHatErsatz),
                _Abfrage.ErzeugeParameter("@Bemerkung", p.Bemerkung),
                _Abfrage.ErzeugeParameter("@KuerzelWo", p.KuerzelWo),
                _Abfrage.ErzeugeParameter("@KuerzelGrund", p.KuerzelGrund),
                _Abfrage.ErzeugeParameter("@KuerzelWunsch", p.KuerzelWunsch),
                _Abfrage.ErzeugeParameter("@EkNetto", p.EkNetto),
                _Abfrage.ErzeugeParameter("@EkBrutto", p.EkBrutto),
                _Abfrage.ErzeugeParameter("@EkKosten", p.EkKosten),
                _Abfrage.ErzeugeParameter("@VkIstBrutto", p.VkIstBrutto),
                _Abfrage.ErzeugeParameter("@Vertrauenslimit", p.Vertrauenslimit),
                _Abfrage.ErzeugeParameter("@BestandReduzieren", p.BestandReduzieren),
                _Abfrage.ErzeugeParameter("@KeyFiliBestand", p.KeyFiliBestand),
                _Abfrage.ErzeugeParameter("@Versandart", p.Versandart),
                _Abfrage.ErzeugeParameter("@Versandkosten", p.Versandkosten),
                _Abfrage.ErzeugeParameter("@LieferscheinNr", p.LieferscheinNr),
                _Abfrage.ErzeugeParameter("@RechnungsNr", p.RechnungsNr),
                _Abfrage.ErzeugeParameter("@Ersatztext", p.Ersatztext),
                _Abfrage.ErzeugeParameter("@Sonstiges1", p.Sonstiges1),
                _Abfrage.ErzeugeParameter("@Sonstiges2", p.Sonstiges2),
                _Abfrage.ErzeugeParameter("@WeDatum", p.WeDatum),
                _Abfrage.ErzeugeParameter("@Anlagedatum", p.Anlagedatum),
                _Abfrage.ErzeugeParameter("@Erledigungsdatum", p.Erledigungsdatum),
                _Abfrage.ErzeugeParameter("@PosRefs", p.Positionen.Select(x => (int)x.PosRef).ToArray()),
                _Abfrage.ErzeugeParameter("@Mengen", p.Positionen.Select(x => x.Menge).ToArray()),
                _Abfrage.ErzeugeParameter("@IstRetoure", p.IstRetoure),
                _Abfrage.ErzeugeParameter("@IstReklamation", p.IstReklamation)
            };
        }

        protected override void _FuehreAus(IDictionary<string, object> parameter)
        {
            // A new list per run, so keys from an earlier run do not carry over.
            _Schluessel = new List<int>();
            _Abfrage.LiesDaten(_ServerParameter, _SpAufruf, parameter, CommandType.StoredProcedure, reader =>
            {
                while (reader.Read())
                {
                    // Each returned row contributes its first column, converted to int. No rows
                    // leaves the list empty.
                    _Schluessel.Add(Convert.ToInt32(reader.GetValue(0)));
                }
            });
        }

        protected override BuchungsergebnisLagerRetourenFilialverschiebung _ErzeugeRueckgabewert()
        {
            // The success result carries an empty FehlerObjekt and the very list that _FuehreAus
            // filled.
            return new BuchungsergebnisLagerRetourenFilialverschiebung { Buchungsfehler = new FehlerObjekt(), SchluesselRetourenpositionen = _Schluessel };
        }

        protected override BuchungsergebnisLagerRetourenFilialverschiebung _VerarbeiteFehler(Exception exception)
        {
            // Only the exception message goes into the error, tagged as a database error. The
            // empty key list lets callers iterate without checking for null.
            return new BuchungsergebnisLagerRetourenFilialverschiebung { Buchungsfehler = new FehlerObjekt(exception.Message, null, FehlerNummer.Datenbankfehler), SchluesselRetourenpositionen = new List<int>() };
        }
    }
}
