/*
 * Loads the first Gebe record and all Funt records, then checks six-character Fedas codes against
 * the Funt records. Lade sets the resource culture from the requested language, fetches the Gebe
 * records and then the Funt records, and stops at the first failure. It returns a FehlerObjekt
 * built from a localized resource text. IstFedas and IstFedasGueltig read the state that a
 * successful Lade leaves behind. InitialiesreDbZugriff must give both services their database
 * access before Lade runs.
 */
using System;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    public class FedasEinstellungenLader : IFedasEinstellungenLader {
        private readonly IGebeService _GebeService;
        private readonly IFuntService _FuntService;
        private readonly IWinWaResourcenManager _ResourcenManager;

        private Gebe _Geschaeftsbereich;
        private System.Collections.ObjectModel.ObservableCollection<Funt> _FedasUntergruppen;

        public FedasEinstellungenLader()
            : this(new GebeImplementation(), new FuntImplementation(), new WinWaResourcenManager()) {
        }

        public FedasEinstellungenLader(IGebeService gebeImplementation, IFuntService funtService,
            IWinWaResourcenManager resourcenManager) {
            _ResourcenManager = resourcenManager;
            _GebeService = gebeImplementation;
            _FuntService = funtService;
        }

        /// <summary>
        /// A null gebe_fedas counts as false. _Geschaeftsbereich is only set by a successful Lade.
        /// </summary>
        public bool IstFedas {
            get {
                return _Geschaeftsbereich.gebe_fedas ?? default(bool);
            }
        }

        public void InitialiesreDbZugriff(IDbZugriff dbZugriff) {
            _GebeService.InitialisiereImplementation(dbZugriff);
            _FuntService.InitialisiereImplementation(dbZugriff);
        }

        /// <summary>
        /// The culture is set first so that error texts from the later steps come out in the
        /// requested language.
        /// </summary>
        public FehlerObjekt Lade(ServerParameter serverParameter) {
            _InitialisiereResourcenManager(serverParameter.Sprache);
            var fehler = _HoleDatenAusDerDb(serverParameter);
            return fehler;
        }

        private void _InitialisiereResourcenManager(string sprache) {
            _ResourcenManager.SetzeKulturAusSprache(sprache);
        }

        private FehlerObjekt _HoleDatenAusDerDb(ServerParameter serverParameter) {
            var fehler = _HoleGeschaeftsbereich(serverParameter);
            if (fehler.HatFehler()) {
                return fehler;
            }
            fehler = _HoleFedasUntergruppe(serverParameter);
            if (fehler.HatFehler()) {
                return fehler;
            }
            return new FehlerObjekt();
        }

        /// <summary>
        /// Only the first returned record is kept. An exception is logged and reported with the
        /// same message as an empty result.
        /// </summary>
        private FehlerObjekt _HoleGeschaeftsbereich(ServerParameter serverParameter) {
            try {
                var geschaefsbereiche = _GebeService.HoleAlle(serverParameter);
                if (geschaefsbereiche != null && geschaefsbereiche.Any()) {
                    _Geschaeftsbereich = geschaefsbereiche.First();
                    return new FehlerObjekt();
                }
                return new FehlerObjekt(_ResourcenManager["GebeKonntenNichtErmitteltWerden"]);
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(LogLevel.Error, ex, "User", "IPOS");
            }
            return new FehlerObjekt(_ResourcenManager["GebeKonntenNichtErmitteltWerden"]);
        }

        /// <summary>
        /// The loaded collection is stored even when it is empty. IstFedasGueltig relies on it
        /// being set.
        /// </summary>
        private FehlerObjekt _HoleFedasUntergruppe(ServerParameter serverParameter) {
            try {
                _FedasUntergruppen = _FuntService.HoleAlle(serverParameter);
                if (_FedasUntergruppen == null || !_FedasUntergruppen.Any()) {
                    return new FehlerObjekt(_ResourcenManager["KeineFedasUntergruppe"]);
                }
                return new FehlerObjekt();
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(LogLevel.Error, ex, "User", "IPOS");
            }
            return new FehlerObjekt(_ResourcenManager["KeineFedasUntergruppe"]);
        }

        /// <summary>
        /// The &amp;&amp; checks the length first, so _ExistiertFedas never runs Substring on a
        /// null string or one of the wrong length.
        /// </summary>
        public bool IstFedasGueltig(string fedas) {
            return _FedaslaengeIstGueltig(fedas) && _ExistiertFedas(fedas);
        }

        private bool _FedaslaengeIstGueltig(string fedas) {
            return !string.IsNullOrEmpty(fedas) && fedas.Length == 6;
        }

        /// <summary>
        /// Splits the code at widths 1, 2, 2 and 1 and needs an exact match on all four. For
        /// example, "123456" gives "1", "23", "45" and "6".
        /// </summary>
        private bool _ExistiertFedas(string fedas) {
            var fkat = fedas.Substring(0, 1);
            var ferl = fedas.Substring(1, 2);
            var fhpt = fedas.Substring(3, 2);
            var funt = fedas.Substring(5, 1);
            var untergruppe = _FedasUntergruppen.FirstOrDefault(x =>
                x.funt_fkat == fkat &&
                x.funt_ferl == ferl &&
                x.funt_fhpt == fhpt &&
                x.funt_funt == funt);
            return untergruppe != null;
        }
    }
}
