/*
 * Checks whether the product group of a batch of import rows resolves to a standard product group.
 * Lookups are cached per group string for the life of the instance, and a null result is cached
 * too, so an unresolved group is never looked up twice. When no group is found, every row in the
 * batch is marked as failed.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Backend;
using static GlobaleDefinitionen.Ergebnis;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    public class BriWarengruppePruefer : IBriWarengruppePruefer {
        private readonly IStandardWarengruppeErmittler _StandardWarengruppeErmittler;
        private readonly Dictionary<string, Wgru> _DictWgru = new Dictionary<string, Wgru>();

        public BriWarengruppePruefer() : this(Fabriken.EdiFabrik().Erzeuge<IStandardWarengruppeErmittler>()) {}

        public BriWarengruppePruefer(IStandardWarengruppeErmittler standardWarengruppeErmittler) {
            _StandardWarengruppeErmittler = standardWarengruppeErmittler;
        }

        public Ergebnis Pruefe(ServerParameter serverParameter, IList<Brie> importZeilen) {
            // Only the first row's group is checked, and the result applies to all rows. An empty
            // list fails at this index, and a null group fails at the dictionary lookup.
            var warengruppe = importZeilen[0].brie_warengrp;

            Wgru wgru;
            if (_DictWgru.ContainsKey(warengruppe)) {
                wgru = _DictWgru[warengruppe];
            }
            else {
                wgru = _StandardWarengruppeErmittler.Ermittle(serverParameter, warengruppe);
                // A null `wgru` is stored too, so a later batch with the same group fails without
                // calling the resolver again.
                _DictWgru.Add(warengruppe, wgru);
            }

            if (wgru == null) {
                _TrageFehlerInPositionenEin(importZeilen);
                return Fehlschlag("Fehler.");
            }

            return Erfolg();
        }

        private void _TrageFehlerInPositionenEin(IEnumerable<Brie> importsZeilen) {
            // Each row gets the message appended, gets the status `FehlerInStandardwarengruppe`,
            // and is set to `Geaendert`.
            importsZeilen.ToList().ForEach(x => {
                x.ErgaenzeFehlermeldung("Warengruppe konnte nicht ermittelt werden.");
                x.brie_importstatus = (byte) ImportStatus.FehlerInStandardwarengruppe;
                x.Status = ElementStatus.Geaendert;
            });
        }
    }
}
