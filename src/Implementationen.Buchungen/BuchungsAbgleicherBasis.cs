/*
 * Base class for reconciling a minus booking with open dispos. GleicheAb resets the messages,
 * result and order-detail lists, stores its inputs and checks them. It then copies the booking
 * through the factory and hands over to the subclass's _GleicheBuchungAb. A failed check adds one
 * message and returns the empty result list. Helpers give subclasses the open quantity of a dispo,
 * the first dispo matching a position, and factory-built new positions.
 */
namespace Implementationen.Buchungen
{
    using System.Linq;
    using System.Collections.Generic;
    using GlobaleDefinitionen;

    public abstract class BuchungsAbgleicherBasis : IBuchungsAbgleicherBasis
    {
        protected IList<OffeneDispos> _OffeneDispos;
        /// <summary>
        /// _OriginalBuchung is the caller's object. _Buchung is the factory copy that subclasses
        /// work on, and it is set only when the checks pass.
        /// </summary>
        protected BuchungDispoMinus _OriginalBuchung, _Buchung;
        protected IList<BuchungDispoMinusPosition> _AbgleichsPositionen;

        protected IBuchungDispoMinusFabrik _BuchungDispoMinusFabrik;
        protected ILieferantenDetailsErsteller _LieferantenDetailsErsteller;

        public IList<string> Meldungen { get; set; }
        public IList<LieferantenBestellungDetails> BestellungDetails { get; set; }

        protected BuchungsAbgleicherBasis()
            : this(new BuchungDispoMinusFabrik(), new LieferantenDetailsErsteller())
        {
        }

        protected BuchungsAbgleicherBasis(IBuchungDispoMinusFabrik buchungDispoMinusFabrik, ILieferantenDetailsErsteller lieferantenDetailsErsteller)
        {
            _BuchungDispoMinusFabrik = buchungDispoMinusFabrik;
            _LieferantenDetailsErsteller = lieferantenDetailsErsteller;
        }

        public IList<BuchungDispoMinusPosition> GleicheAb(BuchungDispoMinus buchung, IList<OffeneDispos> offeneDispos)
        {
            _InitialisiereDaten(buchung, offeneDispos);
            return _AktualisiereBuchung();
        }

        private void _InitialisiereDaten(BuchungDispoMinus buchung, IList<OffeneDispos> offeneDispos)
        {
            // New list instances on each call leave lists taken from an earlier call unchanged.
            Meldungen = new List<string>();
            _AbgleichsPositionen = new List<BuchungDispoMinusPosition>();
            BestellungDetails = new List<LieferantenBestellungDetails>();

            _OriginalBuchung = buchung;
            _OffeneDispos = offeneDispos;
        }

        private IList<BuchungDispoMinusPosition> _AktualisiereBuchung()
        {
            // The checks stop at the first failure, so at most one message is written. A null
            // booking yields only "Keine Buchung vorhanden."
            if (!_KannDieBuchungAktualisiertWerden()) return _AbgleichsPositionen;

            _ErstelleBuchungsKopie();
            return _GleicheBuchungAb();
        }

        private void _ErstelleBuchungsKopie()
        {
            _Buchung = _KopiereBuchung();
        }

        private bool _KannDieBuchungAktualisiertWerden()
        {
            if (_OriginalBuchung == null)
            {
                _ErzeugeMeldung("Keine Buchung vorhanden.");
                return false;
            }

            if (!_OriginalBuchung.HatPositionen())
            {
                _ErzeugeMeldung("Buchung hat keine Position.");
                return false;
            }

            if (_OffeneDispos == null || _OffeneDispos.Count == 0)
            {
                _ErzeugeMeldung("Buchung hat keine offene Dispos.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called only after the checks and the copy, so _Buchung, _OffeneDispos and the lists are
        /// set.
        /// </summary>
        protected abstract IList<BuchungDispoMinusPosition> _GleicheBuchungAb();

        protected void _ErzeugeMeldung(string meldung)
        {
            Meldungen.Add(meldung);
        }

        protected decimal _ErmittleMengeDerOffenenDispo(OffeneDispos offeneDispo)
        {
            // Open quantity is ordered minus received. If either value is null, the difference is
            // null and 0 is used. For example, 10 ordered and 4 received gives 6.
            return (offeneDispo.bpag_menge - offeneDispo.bpag_eing_menge) ?? 0;
        }

        protected OffeneDispos _FindePassendeOffeneDispoZurPosition(BuchungDispoMinusPosition pos)
        {
            // Returns the first dispo with the same position reference whose open quantity covers
            // the position's full quantity, or null when none does. A position of 5 skips a dispo
            // with 4 open.
            return _OffeneDispos.FirstOrDefault(o => o.bpag_pos_ref == pos.PosRef && _ErmittleMengeDerOffenenDispo(o) >= pos.Menge);
        }


        protected void _ErstelleNeuePositionUndFuegeSieZuAbgleichsPositionenHinzu(byte posRef, int menge, int bestellnummer, int laufendeNummer, string referenz)
        {
            _AbgleichsPositionen.Add(_ErzeugeNeuePosition(posRef, menge, bestellnummer, laufendeNummer, referenz));
        }

        protected BuchungDispoMinusPosition _ErzeugeNeuePosition(byte posRef, int menge, int bestellnummer, int laufendeNummer, string referenz)
        {
            return _BuchungDispoMinusFabrik.ErstelleNeueDispoMinusPosition(posRef, menge, bestellnummer, laufendeNummer, referenz);
        }

        protected BuchungDispoMinus _KopiereBuchung()
        {
            // Throws at once when no factory was supplied, for example null passed to the
            // two-argument constructor.
            if (_BuchungDispoMinusFabrik == null) throw new System.NullReferenceException("BuchungsKopierer ist nocht nicht Initialiesiert.");
            return _BuchungDispoMinusFabrik.ErstelleKopie(_OriginalBuchung);
        }
    }
}
