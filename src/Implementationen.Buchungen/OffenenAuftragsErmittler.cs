/*
 * Chooses the order number to book against for a supplier: the given number if it names an open
 * order of that supplier, otherwise the supplier's most recent open order, otherwise a newly
 * created and saved order. All reads and writes go through the Bkop service, which
 * InitialisiereAuftragsErmittler hands a database access.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public class OffenenAuftragsErmittler :IOffenenAuftragsErmittler
    {
        private readonly IBkopService _BkopService;

        public OffenenAuftragsErmittler()
            : this(new BkopImplementation())
        {}

        public OffenenAuftragsErmittler(IBkopService bkopService)
        {
            _BkopService = bkopService;
        }

        #region Interface IOffenerAuftragsErmittler
        public void InitialisiereAuftragsErmittler(IDbZugriff dbZugriff)
        {
            _BkopService.InitialisiereImplementation(dbZugriff);
        }

        public int ErmittleBestellnummerFuer(ServerParameter parameter, int keyLief, int bestellnummer)
        {
            // Example: number 4711 is returned unchanged if it belongs to supplier 12 and is open;
            // if it belongs to supplier 13 or is not open, the search continues below.
            if(_AuftragIstGueltig(parameter, keyLief, bestellnummer))
            {
                return bestellnummer;
            }

            bestellnummer = _ErmittleBestellnummerDesJuengstenOffenenAuftragsFuer(parameter, keyLief);
            // A result of 0, which also stands for no open order found, or any negative number
            // leads to a new order being created.
            return bestellnummer <= 0 ? _ErstelleNeuenAuftragUndGebeBestellnummerZurueck(parameter, keyLief) : bestellnummer;
        }

        private bool _AuftragIstGueltig(ServerParameter parameter, int keyLief, int bestellnummer)
        {
            // Non-positive numbers skip the lookup entirely.
            if(bestellnummer <= 0)
            {
                return false;
            }
            var filterkriterien = _ErstelleFilterFuer(bestellnummer);
            // Only the first match counts; with no match the order is null and both checks below
            // return false.
            var auftrag = _BkopService.HoleAlleFuerFilter(parameter, filterkriterien).FirstOrDefault();
            return _AuftragIstVomGleichenBestellLieferanten(keyLief, auftrag) && _AuftragIstOffen(auftrag);
        }

        private int _ErstelleNeuenAuftragUndGebeBestellnummerZurueck(ServerParameter parameter, int keyLief)
        {
            var auftrag = _BkopService.ErstelleNeuenAuftrag(parameter, keyLief);
            // The new order is saved first, and its number is read from the same object
            // afterwards.
            _BkopService.Speichere(parameter, auftrag);
            return auftrag.bkop_bestnr;
        }

        private int _ErmittleBestellnummerDesJuengstenOffenenAuftragsFuer(ServerParameter parameter, int keyLief)
        {
            var auftrag = _BkopService.HoleJuengstenOffenenAuftrag(parameter, keyLief);
            return auftrag != null ? auftrag.bkop_bestnr : 0;
        }

        private bool _AuftragIstOffen(Bkop auftrag)
        {
            return auftrag != null && auftrag.bkop_statuswe == (byte)BkopStatuswe.Offen;
        }

        private bool _AuftragIstVomGleichenBestellLieferanten(int keyLief, Bkop auftrag)
        {
            return auftrag != null && auftrag.bkop_key_lief == keyLief;
        }

        private IList<Filterkriterium> _ErstelleFilterFuer(int bestellnummer)
        {
            return new List<Filterkriterium>
                {
                    new Filterkriterium
                        {
                            // Filters by order number only; the supplier and the open status are
                            // checked afterwards in code.
                            Filtertyp = Filtertyp.Alle,
                            Operator = Operator.Gleich,
                            Tabellenfeld = "bkop_bestnr", Wert = bestellnummer
                        }
                };
        }
        #endregion
    }
}
