/*
 * Runs all property checks on one Brie record and joins their messages into a single string, where
 * empty means no complaints. Each Pruefe call first sets the culture from the server language and
 * loads the article number definition if needed. It then creates a fresh set of checkers, hands
 * each one the shared resource manager and component manager, and runs them in list order.
 * Afterwards HatDieEigenschaftEinenSchluessel reads a checker's NrFehlt flag from that last run.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ElvoNex.Resourcen;

    // ReSharper disable once InheritdocConsiderUsage
    public class BrieSatzPruefer : IBrieSatzPruefer {

        /// <summary>
        /// Each checker is built through an internal factory field, so it can be replaced with
        /// another implementation before Pruefe creates the list.
        /// </summary>
        internal Func<IBriePrueferElemente> _AbsatzPruefer = () => {
            return new AbsatzPruefer();
        };

        internal Func<IBriePrueferElemente> _ArtikelNrPruefer = () => {
            return new ArtikelNrPruefer();
        };

        internal Func<IBriePrueferElemente> _ErlebnisPruefer = () => {
            return new ErlebnisPruefer();
        };

        internal Func<IBriePrueferElemente> _FarbenPruefer = () => {
            return new FarbenPruefer();
        };

        internal Func<IBriePrueferElemente> _FormPruefer = () => {
            return new FormPruefer();
        };

        internal Func<IBriePrueferElemente> _FutterPruefer = () => {
            return new FutterPruefer();
        };

        internal Func<IBriePrueferElemente> _GroessenPruefer = () => {
            return new GroessenPruefer();
        };

        internal Func<IBriePrueferElemente> _HerstellerArtNrPruefer = () => {
            return new HerstellerArtNrPruefer();
        };

        internal Func<IBriePrueferElemente> _HerstellerPruefer = () => {
            return new HerstellerPruefer();
        };

        internal Func<IBriePrueferElemente> _MaterialPruefer = () => {
            return new MaterialPruefer();
        };

        internal Func<IBriePrueferElemente> _ShoptextPruefer = () => {
            return new ShoptextPruefer();
        };

        internal Func<IBriePrueferElemente> _SaisonPruefer = () => {
            return new SaisonPruefer();
        };

        internal Func<IBriePrueferElemente> _SohlePruefer = () => {
            return new SohlePruefer();
        };

        internal Func<IWarengruppenPruefer> _WarengruppenPruefer = () => {
            return new WarengruppenPruefer();
        };

        internal Func<IBriePrueferElemente> _WeitenPruefer = () => {
            return new WeitenPruefer();
        };

        internal Func<IBriePrueferElemente> _EkBruttoPruefer = () => {
            return new EkBruttoPruefer();
        };

        internal Func<IBriePrueferElemente> _VkSollPruefer = () => {
            return new VkSollPruefer();
        };

        internal Func<IBriePrueferElemente> _FilialPruefer = () => {
            return new FilialPruefer();
        };
       
        /// <summary>
        /// The component manager is shared by every checker, and its loaded definition is kept
        /// across calls.
        /// </summary>
        private readonly IArtikelNrBestandteileverwalter _Bestandteileverwalter;
        private readonly IWinWaResourcenManager _ResourcenManager;
        private string _Fehler;
        private global::GlobaleDefinitionen.Brie _Brie;
        /// <summary>
        /// Rebuilt on every Pruefe call. It stays null until the first call gets past loading the
        /// definition.
        /// </summary>
        internal IList<IBriePrueferElemente> _Pruefer;

        /// <inheritdoc/>
        public BrieSatzPruefer() : this(new ArtikelNrBestandteileverwalter(), new WinWaResourcenManager()) {
        }

        /// <inheritdoc/>
        public BrieSatzPruefer(IArtikelNrBestandteileverwalter bestandteileverwalter, IWinWaResourcenManager resourcenManager) {
            _Bestandteileverwalter = bestandteileverwalter;
            _ResourcenManager = resourcenManager;
        }

        /// <inheritdoc/>
        public string Pruefe(global::GlobaleDefinitionen.ServerParameter serverParameter, global::GlobaleDefinitionen.Brie brie, bool istFedas) {
            // The message and record are reset per call, so an instance carries no messages over
            // from one record to the next.
            _Fehler = string.Empty;
            _Brie = brie;

            try {
                // The culture is set before any message is read from the resource manager. A null
                // serverParameter throws here and ends up in the catch, which then logs under
                // "User".
                _ResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
                if (!_ErmittelArtNrBestandteile(serverParameter)) {
                    return _Fehler;
                }

                // List order matters because several checkers write derived values into the
                // record. For example, a Warengruppe taken from the article number is stored in
                // brie_warengrp before WeitenPruefer runs.
                _SetzePruefer(istFedas);
                _PruefeBestandteile();
            }
            catch (Exception ausnahme) {
                ElvoNex.LogSchreiber.SchreibeException(LogLevel.Error, ausnahme, serverParameter == null ? "User" : serverParameter.UserId, "IPOS");
                _Fehler = "Fehler beim Prüfen des Brie-Satzes: " + ausnahme.Message;
            }

            return _Fehler;
        }

        /// <inheritdoc/>
        public bool HatDieEigenschaftEinenSchluessel(global::GlobaleDefinitionen.StandardbridgePruefer prueferTyp) {
            // Returns the NrFehlt flag from the matching checker of the last Pruefe run. First
            // throws if Pruefe has not built the list or no checker has that type.
            return _Pruefer.First(x => x.Typ == prueferTyp).NrFehlt;
        }

        private bool _ErmittelArtNrBestandteile(global::GlobaleDefinitionen.ServerParameter serverParameter) {
            // The && short-circuits, so Ermittel runs only while no definition is loaded. Once
            // loading succeeds, later calls skip it.
            if (_Bestandteileverwalter.DefinitionGeladen == false && _Bestandteileverwalter.Ermittel(serverParameter) == false) {
                _Fehler = _ResourcenManager["DieBestandteilederArtikelNrkonntennichtermitteltwerden"];
                return false;
            }
            return true;
        }

        private void _SetzePruefer(bool istFedas) {
            _Pruefer = new List<IBriePrueferElemente> {
                _AbsatzPruefer(),
                _ArtikelNrPruefer(),
                _ErlebnisPruefer(),
                _FarbenPruefer(),
                _FormPruefer(),
                _FutterPruefer(),
                _GroessenPruefer(),
                _HerstellerArtNrPruefer(),
                _HerstellerPruefer(),
                _MaterialPruefer(),
                _ShoptextPruefer(),
                _SaisonPruefer(),
                _SohlePruefer(),
                (IBriePrueferElemente)_WarengruppenPruefer(),
                _WeitenPruefer(),
                _EkBruttoPruefer(),
                _VkSollPruefer(),
                _FilialPruefer()
            };

            // ResourcenManager is assigned before Initialisierung, so checkers have it ready for
            // their messages. The Warengruppen checker receives the istFedas flag through its own
            // overload instead of the common one.
            foreach (var pruefer in _Pruefer) {
                pruefer.ResourcenManager = _ResourcenManager;
                var pruefWarengruppe = pruefer as IWarengruppenPruefer;
                if (pruefWarengruppe != null) {
                    pruefWarengruppe.Initialisierung(_Bestandteileverwalter, istFedas);
                }
                else {
                    pruefer.Initialisierung(_Bestandteileverwalter);
                }
            }
        }

        private void _PruefeBestandteile() {
            foreach (var pruefer in _Pruefer) {
                // Messages are concatenated without a separator, and a checker that finds nothing
                // contributes an empty string.
                _Fehler += pruefer.Pruefe(_Brie);
            }
        }
    }
}
