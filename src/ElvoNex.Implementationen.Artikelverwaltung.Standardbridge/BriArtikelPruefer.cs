/*
 * Checks a batch of import rows in a fixed order and returns a single result. It first marks every
 * row as modified. It then stops early if any row already carries a non-successful status, or if
 * any row has a positive brie_key_agru. Next it hands the rows to the injected property and size
 * checkers, and checks that all rows share one image name. The call succeeds only if every row
 * still has status Erfolgreich, in which case all rows are promoted to Komplett.
 */
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using System;
using System.Linq;
using System.Collections.Generic;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class BriArtikelPruefer : IBriArtikelPruefer
    {
        private readonly IBriArtikelEigenschaftPruefer _ArtikelEigenschaftPruefer;
        private readonly IBriArtikelGroessenPruefer _ArtikelGroessenPruefer;
        private readonly IWinWaResourcenManager _ResourcenManager;

        /// <summary>
        /// Uses the default checker and resource manager implementations; the second constructor
        /// lets callers inject their own.
        /// </summary>
        public BriArtikelPruefer()
            : this(new BriArtikelEigenschaftPruefer(), new BriArtikelGroessenPruefer(), new WinWaResourcenManager())
        {
        }

        public BriArtikelPruefer(IBriArtikelEigenschaftPruefer artikelEigenschaftPruefer, IBriArtikelGroessenPruefer artikelGroessenPruefer, IWinWaResourcenManager resourcenManager)
        {
            _ArtikelEigenschaftPruefer = artikelEigenschaftPruefer;
            _ArtikelGroessenPruefer = artikelGroessenPruefer;
            _ResourcenManager = resourcenManager;
        }

        public Ergebnis Pruefe(ServerParameter serverParameter, IList<Brie> importZeilen)
        {
            // The culture is set before any check, so every resource lookup below returns messages
            // in the request's language.
            _ResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
            // ToList is needed because IList has no ForEach; rows are marked Modifiziert even when
            // a later check rejects the batch.
            importZeilen.ToList().ForEach(x => x.Status = ElementStatus.Modifiziert);
            // The two early returns skip the property, size and image-name checks completely.
            if (!_PruefeImportZeilen(importZeilen))
                return Ergebnis.Fehlschlag("ImportZeilenFehler");
            if (_PruefeObArtikelschonVorhanden(importZeilen))
                return Ergebnis.Fehlschlag("ArtikelKeyFehler");
            _PruefeDieArtikelEigenschaften(importZeilen);
            _PruefeDieArtikelGroessen(serverParameter, importZeilen);
            _PruefeBilnamenAufEindeutigKeit(importZeilen);
            return _SetzeImportStatus(importZeilen);
        }

        private bool _PruefeImportZeilen(IList<Brie> importZeilen)
        {
            // Example: statuses [Erfolgreich, Fehler, Erfolgreich] give false; the loop turns rows
            // 1 and 3 into Fehler with a message naming their article number and manufacturer,
            // while row 2 keeps its own status. An empty list counts as all correct.
            var allesOk = importZeilen.All(x => x.brie_importstatus == (byte)ImportStatus.Erfolgreich);
            if (allesOk)
                return true;
            foreach (var importZeile in importZeilen.Where(x => x.brie_importstatus == (byte)ImportStatus.Erfolgreich))
            {
                importZeile.brie_importstatus = (byte)ImportStatus.Fehler;
                importZeile.ErgaenzeFehlermeldung(String.Format(_ResourcenManager["DerZugehörigeArtikelXVonHerstellerYEnthaeltEinigeFehler"], importZeile.Artikelnummer, importZeile.Hersteller));
            }
            return false;
        }

        private bool _PruefeObArtikelschonVorhanden(IList<Brie> importZeilen)
        {
            // One row with a positive brie_key_agru is enough for every row to get status
            // KeyFehler and the message.
            if (!importZeilen.Any(x => x.brie_key_agru > 0))
                return false;
            _TrageFehlermeldungEin(importZeilen, _ResourcenManager["DerArtikelIstBereitsVorhanden"], ImportStatus.KeyFehler);
            return true;
        }

        private void _PruefeDieArtikelEigenschaften(IList<Brie> importZeilen)
        {
            _ArtikelEigenschaftPruefer.Pruefe(importZeilen, _ResourcenManager);
        }

        private void _PruefeDieArtikelGroessen(ServerParameter serverParameter, IList<Brie> importZeilen)
        {
            _ArtikelGroessenPruefer.Pruefe(serverParameter, importZeilen, _ResourcenManager);
        }

        private void _PruefeBilnamenAufEindeutigKeit(IList<Brie> importZeilen)
        {
            // Example: image names "a", "a", "b" give 2 distinct values and the message is
            // appended to all rows. A null name counts as its own value.
            var bildnamen = importZeilen.Select(x => x.brie_bildname).Distinct().Count();
            // The message is passed with Unbekannt, so row statuses stay as they are here.
            if (bildnamen != 1)
                _TrageFehlermeldungEin(importZeilen, _ResourcenManager["BildNamenFehler"], ImportStatus.Unbekannt);
        }

        private void _TrageFehlermeldungEin(IEnumerable<Brie> importZeilen, string fehler, ImportStatus importStatus)
        {
            foreach (var brie in importZeilen)
            {
                // Unbekannt means "keep the current status"; any other value overwrites it.
                brie.brie_importstatus = importStatus != ImportStatus.Unbekannt ? (byte)importStatus : brie.brie_importstatus;
                brie.ErgaenzeFehlermeldung(fehler);
            }
        }

        private Ergebnis _SetzeImportStatus(IList<Brie> importZeilen)
        {
            // This catches statuses changed by the property or size checkers. An empty list passes
            // and yields success.
            var allesOk = !importZeilen.Any(x => x.brie_importstatus != (byte)ImportStatus.Erfolgreich);
            if (!allesOk)
                return Ergebnis.Fehlschlag("Fehler");
            importZeilen.ToList().ForEach(x => x.brie_importstatus = (byte)ImportStatus.Komplett);
            return Ergebnis.Erfolg();
        }
    }
}
