/*
 * Works out how many whole times a set of sizes can be cancelled together against matching booking
 * positions, then books that cancellation and collects one new position per size. Aktualisiere
 * resets state, stores both lists and stops at once if either is null or empty. It takes the
 * smallest open quantity per size divided by bafs_menge, caps it at
 * _KleinsteStornierbarFuerFsAnzahl, then lowers it to what the matching positions still hold. If
 * the result N is non-zero, each size and its position lose bafs_menge * N, and FsAnzahl records
 * N. The sizes and positions passed in are changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public class BestellpositionAktualisierer : IBestellpositionAktualisierer
    {
        /// <summary>
        /// Upper cap on the cancellation count. The cap only applies after the per-size minimum has
        /// been truncated to an int.
        /// </summary>
        private const int _KleinsteStornierbarFuerFsAnzahl = 999;
        private IList<OffeneDispos> _Groessen;
        private IList<BuchungDispoMinusPosition> _Buchungspositionen;
        /// <summary>
        /// The same list instance is returned by every call and cleared at the start of the next
        /// one, so a caller holding an earlier result sees it emptied.
        /// </summary>
        protected IList<BuchungDispoMinusPosition> _AbgleichPositionen;

        public IBuchungDispoMinusFabrik BuchungsKopierer { get; set; }
        public int FsAnzahl { get; protected set; }

        public BestellpositionAktualisierer()
            : this(new BuchungDispoMinusFabrik())
        {
        }

        public BestellpositionAktualisierer(IBuchungDispoMinusFabrik buchungsKopierer)
        {
            BuchungsKopierer = buchungsKopierer;
            _AbgleichPositionen = new List<BuchungDispoMinusPosition>();
        }

        /// <summary>
        /// Returns an empty list and leaves FsAnzahl at 0 when nothing can be cancelled.
        /// </summary>
        public IList<BuchungDispoMinusPosition> Aktualisiere(IList<OffeneDispos> groessen, IList<BuchungDispoMinusPosition> buchungsPositionen)
        {
            _Initialisiere();
            _UebenehmeParameter(groessen, buchungsPositionen);
            _AktualisierBestellPosition();
            return _AbgleichPositionen;
        }

        private void _AktualisierBestellPosition()
        {
            if (!_SindDieDatenGueltig())
            {
                return;
            }
            _StorniereGroessenZuSortiment();
        }

        private void _Initialisiere()
        {
            FsAnzahl = 0;
            _AbgleichPositionen.Clear();
        }

        private void _StorniereGroessenZuSortiment()
        {
            int stornierbareFsAnzahl = _ErmittleWieOftDasSortimentStoniertWerdenKann();
            if (stornierbareFsAnzahl == 0)
            {
                return;
            }
            _StorniereGroessen(stornierbareFsAnzahl);
        }

        /// <summary>
        /// Sizes are handled in list order. Each one lowers a position's Menge before the next size
        /// looks up its own position.
        /// </summary>
        private void _StorniereGroessen(int minFsAnzahl)
        {
            foreach (OffeneDispos groesse in _Groessen)
            {
                _StorniereGroesse(groesse, minFsAnzahl);
            }
            _SetzeWertFuerFsAnzahl(minFsAnzahl);
        }

        private void _SetzeWertFuerFsAnzahl(int minfsAnzahl)
        {
            FsAnzahl = minfsAnzahl;
        }

        /// <summary>
        /// Example with bafs_menge 2 and N 1: stornoMenge is 2, so a position with Menge 3 drops to
        /// 1, bpag_menge 10 drops to 8, and a new position with Menge 2 is added.
        /// </summary>
        private void _StorniereGroesse(OffeneDispos groesse, int minfsAnzahl)
        {
            var stornoMenge = _BerechneStornoMenge(groesse, minfsAnzahl);
            var position = _AktualisierePosition(groesse, stornoMenge);
            var neuePosition = _ErstelleNeuePosition(position.PosRef, stornoMenge, position.Bestellnummer, position.LaufendeNummer, position.Referenz);
            _TragePositionInDieListeEin(neuePosition);
        }

        private BuchungDispoMinusPosition _AktualisierePosition(OffeneDispos groesse, int stornoMenge)
        {
            var position = _FindeDiePassendePositionZu(groesse.bpag_pos_ref);
            _PasseDieMengeAn(groesse, stornoMenge, position);
            return position;
        }

        private void _PasseDieMengeAn(OffeneDispos groesse, int stornoMenge, BuchungDispoMinusPosition position)
        {
            _AktualisiereGroesse(groesse, stornoMenge);
            _AktuallisierePosition(groesse, position, stornoMenge);
        }

        /// <summary>
        /// The position also takes the order number and running number of the size that was
        /// cancelled from it.
        /// </summary>
        private static void _AktuallisierePosition(OffeneDispos groesse, BuchungDispoMinusPosition position, int stornoMenge)
        {
            position.Menge -= stornoMenge;
            position.Bestellnummer = groesse.bpag_bestnr;
            position.LaufendeNummer = groesse.bpag_lfd_nr;
        }

        private void _AktualisiereGroesse(OffeneDispos groesse, int stornoMenge)
        {
            groesse.bpag_menge -= stornoMenge;
        }

        private void _TragePositionInDieListeEin(BuchungDispoMinusPosition position)
        {
            _AbgleichPositionen.Add(position);
        }

        protected BuchungDispoMinusPosition _ErstelleNeuePosition(byte posRef, int menge, int bestellnummer, int laufendeNummer, string referenz)
        {
           return BuchungsKopierer.ErstelleNeueDispoMinusPosition(posRef, menge, bestellnummer, laufendeNummer, referenz);
       }

        /// <summary>
        /// The product is truncated to an int.
        /// </summary>
        private int _BerechneStornoMenge(OffeneDispos groesse, int minfsAnzahl)
        {
            var result = groesse.bafs_menge * minfsAnzahl;
            return (int)result.Value;
        }

        /// <summary>
        /// Virtual, so a subclass can replace the whole count rule. A result of 0 skips the check
        /// against the positions.
        /// </summary>
        protected virtual int _ErmittleWieOftDasSortimentStoniertWerdenKann()
        {
            int result = Math.Min(_KleinsteStornierbarFuerFsAnzahl, _BerechneWieOftStorniertWerdenKann());
            if (result == 0)
            {
                return 0;
            }
            return _BerechneDieOffeneSortimentsanzahl(result);
        }

        /// <summary>
        /// Takes the minimum over all sizes. One size with no usable position therefore makes the
        /// whole result 0.
        /// </summary>
        private int _BerechneDieOffeneSortimentsanzahl(int anzahl)
        {
            var result = anzahl;
            foreach (var defGroesse in _Groessen)
            {
                var wievielKannStornertWerden = _ErmittleAnzahlDerStornierbarenSortimente(defGroesse);
                result = Math.Min(result, wievielKannStornertWerden);
            }

            return result;
        }

        private int _ErmittleAnzahlDerStornierbarenSortimente(OffeneDispos groesse)
        {
            var position = _FindeDiePassendePositionZu(groesse.bpag_pos_ref);
            if (position == null)
            {
                return 0;
            }
            int wievielKannStornertWerden = _WieOftKannDieGroesseStorniertWerden(groesse, position);
            return wievielKannStornertWerden;
        }

        /// <summary>
        /// The quantity to cancel is the smaller of the position's Menge and the open quantity,
        /// divided by bafs_menge and truncated. Example: Menge 3, open 10, bafs_menge 2 gives
        /// min(3,10)=3, then 3/2=1.5, so 1.
        /// </summary>
        private int _WieOftKannDieGroesseStorniertWerden(OffeneDispos op, BuchungDispoMinusPosition position)
        {
            var menge = _ErmittleMengeDerOffenenDispo(op);
            var storniermenge = position.Menge >= menge ? menge : position.Menge;

            var storniermengeInkl = storniermenge / op.bafs_menge;
            return (int)storniermengeInkl.Value;
        }

        /// <summary>
        /// The open quantity is bpag_menge minus bpag_eing_menge. A null on either side gives 0.
        /// </summary>
        private decimal _ErmittleMengeDerOffenenDispo(OffeneDispos offeneDispo)
        {
            var auftragsMenge = offeneDispo.bpag_menge;
            var result = auftragsMenge - offeneDispo.bpag_eing_menge;
            return result ?? 0;
        }

        /// <summary>
        /// Positions already reduced to 0 are skipped, so the first position with a matching PosRef
        /// that still has a quantity is chosen.
        /// </summary>
        private BuchungDispoMinusPosition _FindeDiePassendePositionZu(byte posRef)
        {
            return _Buchungspositionen.FirstOrDefault(x => x.PosRef == posRef && x.Menge > 0);
        }

        /// <summary>
        /// A size with zero or missing bafs_menge counts as 0. With non-negative open quantities,
        /// that stops the cancellation before anything is divided by it. LINQ's Min over decimal?
        /// ignores null entries. The minimum is then truncated, so open 10/2=5 and 7/3=2.33 give 2.
        /// </summary>
        private int _BerechneWieOftStorniertWerdenKann()
        {
            var result = _Groessen.Min(pr => (pr.bafs_menge ?? 0) == 0 ? new decimal(0) : (pr.bpag_menge - pr.bpag_eing_menge) / pr.bafs_menge);
            return (int)(result ?? 0);
        }

        private bool _SindDieDatenGueltig()
        {
            if (_Groessen == null || _Groessen.Count == 0)
            {
                return false;
            }

            if (_Buchungspositionen == null || _Buchungspositionen.Count == 0)
            {
                return false;
            }

            return true;
        }

        private void _UebenehmeParameter(IList<OffeneDispos> groessen, IList<BuchungDispoMinusPosition> buchungsPositionen)
        {
            _Groessen = groessen;
            _Buchungspositionen = buchungsPositionen;
        }
    }
}
