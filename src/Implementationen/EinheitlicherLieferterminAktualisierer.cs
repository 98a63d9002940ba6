using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Edifact.Export;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Produktive Implementierung, die von der Außenwelt benutzt wird. 
    ///
    /// Ermittelt alle regulierbaren Positionen zu einer Liste von Bestellnummern und versucht,
    /// eine einheitlichen Lieferterminregulierung durchzuführen, sofern das in den zu regulierenden Aufträgen konfiguriert ist.
    ///
    /// Gibt in der Ergebnisliste die Bestellnummern aller Aufträge zurück, die
    /// - konfiguriert waren, einheitliche Lieferterminregulierung durchzuführen
    /// - aber bei denen die Buchung der Regulierung festgestellt hat, dass sie nicht durchgeführt werden konnte (z.B. wegen zu geringer Position's bzw. Komissions-Stati)
    ///
    /// </summary>
    public class EinheitlicherLieferterminAktualisierer : IEinheitlicherLieferterminAktualisierer
    {
        private readonly IBestellInfoService _BestellInfoService;
        private readonly IAusfueherEinheitlicherLiefertermin _SpAusfueher;
        private ErgebnisListe _ErgebnisListe;

        /// <summary>
        /// Wires the production implementations. The other constructor accepts any implementations
        /// of both interfaces.
        /// </summary>
        public EinheitlicherLieferterminAktualisierer()
            :this(new BestellInfoImplementation(), new AusfueherEinheitlicherLiefertermin())
        { }

        public EinheitlicherLieferterminAktualisierer(IBestellInfoService bestellInfoService, IAusfueherEinheitlicherLiefertermin spAusfueher)
        {
            _BestellInfoService = bestellInfoService;
            _SpAusfueher = spAusfueher;
        }

        /// <summary>
        /// Aktualisiert einheitlichen Liefertermin für die übergebenen Bestellnummern.
        /// </summary>
        /// <param name="serverParameter">Server-Parameter</param>
        /// <param name="bestellnummern">Liste der Bestellnummern, zu denen die einheitlichen Lieferterminierung ggf. durchgeführt werden soll.</param>
        /// <returns>Ergebnisliste die Bestellnummern aller Aufträge zurück, die
        /// - konfiguriert waren, einheitliche Lieferterminregulierung durchzuführen
        /// - aber bei denen die Buchung der Regulierung festgestellt hat, dass sie nicht durchgeführt werden konnte (z.B. wegen zu geringer Position's bzw. Komissions-Stati)
        /// </returns>
        public ErgebnisListe Aktualisiere(ServerParameter serverParameter, List<int> bestellnummern)
        {
            // Each call replaces the result list held in the field, so keys and messages from an
            // earlier call never carry over into this result.
            _Initialisiere();
            _Aktualisiere(serverParameter, bestellnummern);
            return _ErgebnisListe;
        }

        private void _Initialisiere()
        {
            _ErgebnisListe = new ErgebnisListe()
            {
                Fehler = new FehlerObjekt(),
                SchluesselListe = new List<int>()
            };
        }

        private void _Aktualisiere(ServerParameter serverParameter, List<int> bestellnummern)
        {
            // A null result counts as a lookup failure: it is logged with all requested numbers
            // and then thrown. An empty list is not an error and yields an empty result.
            IList<BestellInfo> bestellInfos = _BestellInfoService.HoleInfosFuerOffenenBestellungen(serverParameter, bestellnummern);

            if (bestellInfos == null)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "EinheitlicherLieferterminAktualisierer: Fehler beim Ermitteln der Bestellinfos die Bestellungen  " + string.Join(",", (IEnumerable<int>)bestellnummern), serverParameter.UserId, "IPOS", null);
                throw new Exception("Fehler beim Ermitteln der Bestellinfos die Bestellungen  " + string.Join(",", (IEnumerable<int>)bestellnummern));
            }

            if (!bestellInfos.Any())
            {
                return;
            }

            List<BestellInfo> auftraege = _ErmittleZuKorrigierendeAuftraege(bestellInfos);

            if (auftraege == null || !auftraege.Any())
            {
                return;
            }

            _AktualisiereLiefertermin(serverParameter, auftraege);
        }

        private List<BestellInfo> _ErmittleZuKorrigierendeAuftraege(IEnumerable<BestellInfo> bestellInfos)
        {
            // Only orders flagged for uniform delivery dates are booked. Orders without the flag
            // never appear in the result, not even as failures.
            return bestellInfos.Where(bestellInfo => bestellInfo.lein_einheitlicher_liefertermin).ToList();
        }

        private void _AktualisiereLiefertermin(ServerParameter serverParameter, List<BestellInfo> auftraege)
        {
            // Each order is booked on its own, so a failed booking does not stop the remaining
            // orders.
            foreach (var auftrag in auftraege)
            {
                _AktualisiereLieferterminFuer(serverParameter, auftrag);
            }
        }

        private void _AktualisiereLieferterminFuer(ServerParameter serverParameter, BestellInfo auftrag)
        {
            var parameter = new BuchungsparameterEinheitlicherLiefertermin
            {
                BestNr = auftrag.bkop_bestnr
            };

            var ergebnis = _SpAusfueher.Execute(serverParameter, parameter);

            // A successful booking leaves no trace in the result. Only failures add a message and
            // a key.
            if (!ergebnis.Buchungsfehler.HatFehler())
            {
                return;
            }

            // The failure is recorded in the result before logging, so the caller sees it even if
            // the log entry is the only other trace.
            _ErstelleFehlerFuer(auftrag);
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "Fehler in EinheitlicherLieferterminAktualisierer.Aktualisiere: " + ergebnis.Buchungsfehler,
                serverParameter.UserId, "IPOS", null);
        }

        private void _ErstelleFehlerFuer(BestellInfo auftrag)
        {
            // The message names the Auftragsnr, while the key list holds the bestnr. Callers must
            // match failures by bestnr.
            var meldung = $"Der Auftrag {auftrag.bkop_Auftragsnr} konnte nicht durchgeführt werden.";

            _ErgebnisListe.Fehler.Add(meldung, null);
            _ErgebnisListe.SchluesselListe.Add(auftrag.bkop_bestnr);
        }
    }
}
