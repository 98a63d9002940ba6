/*
 * Matches a minus booking's positions against open order assortments, one assortment at a time,
 * and collects the reconciled positions returned by the per-size updater. Aktualisiere resets the
 * shared state, stores its inputs in fields and validates them. It then walks the open
 * assortments: each one whose sizes pass the size check fills the booking header once, goes to
 * IBestellpositionAktualisierer, and adds that updater's FsAnzahl to the running count. The walk
 * ends early when an assortment's sizes or the assortment itself also appear elsewhere, or once
 * every booking position quantity is zero. Afterwards a message is added when the cancelled count
 * differs from the requested one.
 */
namespace Implementationen.Buchungen
{
    using System.Collections.Generic;
    using System.Linq;
    using GlobaleDefinitionen;

    public class BestellpositionenAktualisierer : IBestellpositionenAktualisierer
    {
        /// <summary>
        /// Booking from the latest Aktualisiere call. Its header fields are written in place, and
        /// its position quantities decide when matching is finished.
        /// </summary>
        private BuchungDispoMinus _Buchung;
        private readonly IBestellpositionAktualisierer _BestellpositionAktualisierer;
        private readonly ISortimentsGroessenPruefer _SortimentsGroessenPruefer;

        /// <summary>
        /// Created once in the constructor and only cleared on each call. The list returned by
        /// Aktualisiere is therefore the same instance every time and is emptied by the next call.
        /// </summary>
        protected IList<BuchungDispoMinusPosition> _AbgleichPositionen;
        protected IList<OffeneDispos> _OffeneBestellsortimente;
        protected IList<OffeneDispos> _OffeneDispos;
        protected DispoEinteilung _BuchungStatus;

        public IList<string> Meldungen { get; set; }
        /// <summary>
        /// Count of assortments cancelled in the current call, summed from the per-size updater
        /// after each processed assortment and reset to 0 at the start of each call.
        /// </summary>
        public int FsAnzahl { get; protected set; }
        /// <summary>
        /// Set only when an assortment is also offered by another supplier, which also ends the
        /// walk. Otherwise it stays at the reset values, an empty string and 0.
        /// </summary>
        public string SortimentsnameDerBeiMehrerenLieferantenVorkommt { get; set; }
        public int SortimentsnummerDieBeiMehrerenLieferantenVorkommt { get; set; }

        public BestellpositionenAktualisierer()
            : this(new BestellpositionAktualisierer(), new SortimentsGroessenPruefer())
        {
        }

        public BestellpositionenAktualisierer(IBestellpositionAktualisierer bestellpositionAktualisierer, ISortimentsGroessenPruefer sortimentsGroessenPruefer)
        {
            _BestellpositionAktualisierer = bestellpositionAktualisierer;
            _SortimentsGroessenPruefer = sortimentsGroessenPruefer;

            _AbgleichPositionen = new List<BuchungDispoMinusPosition>();
            Meldungen = new List<string>();
        }

        public IList<BuchungDispoMinusPosition> Aktualisiere(BuchungDispoMinus buchung, IList<OffeneDispos> offeneBestellsortimente, IList<OffeneDispos> offeneDispos)
        {
            // Resetting before taking the parameters clears the counts, messages and results of an
            // earlier call, so invalid input yields an empty list.
            _Initialisiere();
            _UebernehmeParameter(buchung, offeneBestellsortimente, offeneDispos);
            _GleicheBuchungspositionenAb();
            return _AbgleichPositionen;
        }

        private void _GleicheBuchungspositionenAb()
        {
            // A null booking, missing or empty positions, or an empty open-assortment list end the
            // call with no positions and no message. The offeneDispos list is not checked here.
            if (!_SindBuchungsdatenGueltig()) return;

            _AktualisiereBestellungenFuerSortiment();
            _ErstelleMeldung();
        }

        private void _ErstelleMeldung()
        {
            // No message is written when nothing was matched or when the full requested count was
            // cancelled. For example, 3 requested and 2 matched gives "only 2 of 3". The branch
            // short name comes from the first open dispo.
            if (_AbgleichPositionen.Count == 0 || FsAnzahl == _Buchung.FsAnzahl) return;

            Meldungen.Add(string.Format("Es kann nur {0} Sortiment {1} von {2} bei Filiale {3} storniert werden.", FsAnzahl, _Buchung.FsName, _Buchung.FsAnzahl, _OffeneDispos[0].fili_kurz));
        }

        private void _AktualisiereBestellungenFuerSortiment()
        {
            _ErmittleBuchungsStatus();
            _AktualisiereBestellpositionsArtikel();
        }

        private void _AktualisiereBestellpositionsArtikel()
        {
            foreach (var sortiment in _OffeneBestellsortimente)
            {
                var groessen = _SortimentsGroessenPruefer.HoleGroessenZuSortiment(sortiment,_OffeneDispos);
                // Sizes of this assortment are collected from the open dispos and checked against
                // the booking positions. Assortments that fail the check are skipped.
                if (_SortimentsGroessenPruefer.PruefeSortimentsgroessen(_Buchung.Positionen, groessen))
                {
                    // Ends the whole walk, not just this assortment, and keeps any positions
                    // already collected.
                    if (_GibsEsDasSortimentMehrfach(sortiment)) return;

                    _AktualisierePosition(groessen);

                    // Stops at the first assortment after which every booking position has
                    // quantity 0. Otherwise the walk continues with the next qualifying
                    // assortment.
                    if (_SindDieMengenDerPositionenAbgeglichen()) return;
                }
            }
        }

        /// <summary>
        /// Size overlap is checked first and returns true without recording anything. Only the
        /// other-supplier case stores the assortment's name and number.
        /// </summary>
        private bool _GibsEsDasSortimentMehrfach(OffeneDispos sortiment)
        {
            var groessenDesSortimentes = _SortimentsGroessenPruefer.HoleGroessenZuSortiment(sortiment, _OffeneDispos);
            if (_SortimentsGroessenPruefer.GibtEsDieGroessenBeiDenAnderenSortimenten(groessenDesSortimentes, _OffeneBestellsortimente, _OffeneDispos))
            {
                return true;
            }

            if (_SortimentsGroessenPruefer.GibtEsDasSortimentBeiDenAnderenLieferanten(sortiment, _OffeneBestellsortimente, _OffeneDispos))
            {
                _TrageSortimentDasMehrFachVorkommtEin(sortiment);
                return true;
            }

            return false;
        }

        private void _TrageSortimentDasMehrFachVorkommtEin(OffeneDispos sortiment)
        {
            SortimentsnameDerBeiMehrerenLieferantenVorkommt = sortiment.bafs_fs_name;
            SortimentsnummerDieBeiMehrerenLieferantenVorkommt = sortiment.bafs_fs_nr;
        }

        private bool _SindDieMengenDerPositionenAbgeglichen()
        {
            return _Buchung.Positionen.All(pos => pos.Menge == 0);
        }

        private void _AktualisierePosition(IList<OffeneDispos> groessen)
        {
            // The first size entry is the source for the header, so groessen must hold at least
            // one entry.
            _TrageSortimentInBuchungEin(groessen[0]);
            _AktualisiereBestellposition(groessen);
            _PasseStornierteSortimentsanzahlAn();
        }

        private void _PasseStornierteSortimentsanzahlAn()
        {
            // Reads the updater's FsAnzahl right after its Aktualisiere call, so the value belongs
            // to the assortment just processed.
            FsAnzahl += _BestellpositionAktualisierer.FsAnzahl;
        }

        private void _AktualisiereBestellposition(IList<OffeneDispos> groessen)
        {
            var abgleichPositionen = _BestellpositionAktualisierer.Aktualisiere(groessen, _Buchung.Positionen);
            _UebernehmeAbgleichpositionen(abgleichPositionen);
        }

        private void _TrageSortimentInBuchungEin(OffeneDispos groesse)
        {
            if (!_WurdeDatenInBuchungskopfUebernommen())
            {
                _TrageDatenInBuchungskopfEin(groesse);
            }
        }

        private bool _WurdeDatenInBuchungskopfUebernommen()
        {
            // The header counts as filled only when the name is set and the number is positive. A
            // name alone still leads to _TrageDatenInBuchungskopfEin, which then keeps that name.
            return !string.IsNullOrEmpty(_Buchung.FsName) && _Buchung.FsNummer > 0;
        }

        private void _TrageDatenInBuchungskopfEin(OffeneDispos groesse)
        {
            _Buchung.FsName = string.IsNullOrEmpty(_Buchung.FsName) ? groesse.bafs_fs_name : _Buchung.FsName;
            // An existing count is kept. Otherwise the count is the first position's quantity
            // divided by the size's bafs_menge and truncated, so 12 / 5 gives 2. A null bafs_menge
            // gives 0.
            _Buchung.FsAnzahl = (_Buchung.FsAnzahl == 0 ? (groesse.bafs_menge == null ? 0 : (int)(_Buchung.Positionen[0].Menge / groesse.bafs_menge)) : _Buchung.FsAnzahl);
            // The number and EAN are always overwritten whenever the header was not yet considered
            // filled.
            _Buchung.FsNummer = groesse.bafs_fs_nr;
            _Buchung.FsEan = groesse.bpar_fs_eannr;
        }

        private void _UebernehmeAbgleichpositionen(IEnumerable<BuchungDispoMinusPosition> positionen)
        {
            foreach (var pos in positionen)
            {
                _AbgleichPositionen.Add(pos);
            }
        }

        private void _ErmittleBuchungsStatus()
        {
            // The status is free allocation only when both the name is empty and the number is 0.
            // It is computed before the header is filled, so it reflects the booking as passed in.
            _BuchungStatus = string.IsNullOrEmpty(_Buchung.FsName) && _Buchung.FsNummer == 0 ? DispoEinteilung.FreieEinteilung : DispoEinteilung.Festsortiment;
        }

        private bool _SindBuchungsdatenGueltig()
        {
            if (_Buchung == null || _Buchung.Positionen == null || _Buchung.Positionen.Count == 0) return false;
            if (_OffeneBestellsortimente == null || _OffeneBestellsortimente.Count == 0) return false;

            return true;
        }

        private void _UebernehmeParameter(BuchungDispoMinus buchung, IList<OffeneDispos> offeneBestellsortimente, IList<OffeneDispos> offeneDispos)
        {
            _Buchung = buchung;
            _OffeneBestellsortimente = offeneBestellsortimente;
            _OffeneDispos = offeneDispos;
        }

        /// <summary>
        /// Clears the list contents instead of replacing the lists, so a caller holding Meldungen
        /// or an earlier result sees them emptied.
        /// </summary>
        private void _Initialisiere()
        {
            FsAnzahl = 0;
            SortimentsnameDerBeiMehrerenLieferantenVorkommt = "";
            SortimentsnummerDieBeiMehrerenLieferantenVorkommt = 0;
            _AbgleichPositionen.Clear();
            Meldungen.Clear();
        }
    }
}
