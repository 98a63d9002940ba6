/*
 * Turns a list of booking quantities into dispo-minus bookings. Entries with a negative Menge
 * become free-allocation bookings, built here as one header per branch key with one position per
 * entry. Entries with a negative Sortimentsmenge are handed to the injected assortment creator,
 * and its bookings are appended afterwards. Each ErstelleDispoMinusBuchungen call copies its
 * arguments into instance fields, and the private steps read those fields, so they hold the state
 * of the latest call only.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
    using System;
    using System.Collections.Generic;
    using System.Linq;


    using global::GlobaleDefinitionen;

    public class DispoMinusBuchungErsteller : IDispoMinusBuchungErsteller
    {
        protected List<BuchungDispoMinus> _BuchungsListe;

        protected IEnumerable<Buchungsmenge> _BuchungsMengen;

        protected Bestellkonditionen _Bestellkonditionen;

        /// <summary>
        /// Receives the entries with negative Sortimentsmenge. The parameterless constructor
        /// supplies a DispoMinusBuchungErstellerFuerSortiment.
        /// </summary>
        protected IDispoMinusBuchungErstellerFuerSortiment _DispoMinusBuchungErstellerFuerSortiment;

        private DruckVorgabe _DruckVorgabe;

        private ServerParameter _ServerParameter;

        /// <summary>
        /// Copied, together with _LfdNr, into every free-allocation position of a call as
        /// Bestellnummer and LaufendeNummer.
        /// </summary>
        private int _BestellNr;

        private short _LfdNr;

        public DispoMinusBuchungErsteller()
            : this(new DispoMinusBuchungErstellerFuerSortiment())
        {
        }

        /// <summary>
        /// Source of the booking date for each header. As an internal delegate it can be replaced
        /// inside the assembly to get a fixed date.
        /// </summary>
        internal Func<DateTime> _AktuellesDatum = () => DatumsHelper.Jetzt();

        public DispoMinusBuchungErsteller(IDispoMinusBuchungErstellerFuerSortiment dispoMinusBuchungErstellerFuerSortiment)
        {
            this._DispoMinusBuchungErstellerFuerSortiment = dispoMinusBuchungErstellerFuerSortiment;
        }

        public IList<BuchungDispoMinus> ErstelleDispoMinusBuchungen(ServerParameter serverParameter,
                                                                        IEnumerable<Buchungsmenge> buchungsMengen,
                                                                        Bestellkonditionen bestellkonditionen,
                                                                        DruckVorgabe druckVorgabe,
                                                                        int bestellNr,
                                                                        short lfdNr)
        {
            _ServerParameter = serverParameter;
            this._BuchungsListe = new List<BuchungDispoMinus>();
            // An empty buchungsMengen returns an empty list before the remaining parameters are
            // stored.
            if (!buchungsMengen.Any())
            {
                return this._BuchungsListe;
            }

            this._UebernehmeParameter(buchungsMengen, bestellkonditionen, druckVorgabe, bestellNr, lfdNr);

            this._ErstelleBuchungen();

            return this._BuchungsListe;
        }

        private void _ErstelleBuchungen()
        {
            // Free-allocation bookings enter the result before the assortment ones. An entry with
            // both Menge and Sortimentsmenge negative is booked by both steps.
            this._ErstelleBuchungenFuerDieFreieEinteilung();
            this._ErstelleBuchungenFuerDieSortimente();
        }

        private void _ErstelleBuchungenFuerDieSortimente()
        {
            if (!this._KoennenBuchungenFuerDieSortimenteErstelletWerden())
            {
                return;
            }

            // Only entries with negative Sortimentsmenge are passed on. The order number and
            // running number are not handed over.
            this._BuchungsListe.AddRange(
                this._DispoMinusBuchungErstellerFuerSortiment.Erzeuge(_ServerParameter,
                    this._ErmittleRelevantenBuchungenFuerSortimente(),
                    this._Bestellkonditionen,
                    this._DruckVorgabe));
        }

        private IList<Buchungsmenge> _ErmittleRelevantenBuchungenFuerSortimente()
        {
            return this._BuchungsMengen.Where(b => b.Sortimentsmenge < 0).ToList();
        }

        private bool _KoennenBuchungenFuerDieSortimenteErstelletWerden()
        {
            return this._BuchungsMengen.Any(b => b.Sortimentsmenge < 0);
        }

        private void _ErstelleBuchungenFuerDieFreieEinteilung()
        {
            if (!this._KoennenBuchungenFuerDieFreieEinteilungErstelletWerden())
            {
                return;
            }

            IList<Buchungsmenge> relevanteBuchungen = this._ErmittleRelevanteBuchungenFuerDieFreieEinteilung();

            if (relevanteBuchungen == null || relevanteBuchungen.Count == 0)
            {
                return;
            }

            // Yields one representative entry per FiliKey, in order of first appearance. Only its
            // FiliKey is used afterwards.
            IEnumerable<Buchungsmenge> gruppiertNachFiliale = this._GruppiereBuchungenNachDerFiliale(relevanteBuchungen);

            this._ErstelleBuchungenMitPositionen(relevanteBuchungen, gruppiertNachFiliale);
        }

        private bool _KoennenBuchungenFuerDieFreieEinteilungErstelletWerden()
        {
            return this._BuchungsMengen.Any(b => b.Menge < 0);
        }

        private IEnumerable<Buchungsmenge> _GruppiereBuchungenNachDerFiliale(IEnumerable<Buchungsmenge> buchungsMengen)
        {
            // GroupBy followed by First keeps the first entry of each branch key, so keys 5, 7, 5
            // yield the entries for 5 and 7.
            return buchungsMengen.GroupBy(b => new { b.FiliKey }).Select(lst => lst.First()).ToList<Buchungsmenge>();
        }

        private IList<Buchungsmenge> _ErmittleRelevanteBuchungenFuerDieFreieEinteilung()
        {
            return this._BuchungsMengen.Where(b => b.Menge < 0).ToList();
        }

        private void _ErstelleBuchungenMitPositionen(IList<Buchungsmenge> buchungsMengen, IEnumerable<Buchungsmenge> gruppiertNachFiliale)
        {
            foreach (var buchung in gruppiertNachFiliale)
            {
                BuchungDispoMinus buchungDispoMinus = this._ErstelleBuchungsKopf(buchung);
                
                // Selects every relevant entry of this branch again, so all of them land under one
                // header. Example: Menge -3 at branch 1, -2 at branch 2 and -5 at branch 1 give
                // two bookings: branch 1 with positions 3 and 5, and branch 2 with position 2.
                foreach (var buchungsMenge in buchungsMengen.Where(x => x.FiliKey == buchung.FiliKey))
                {
                    // Menge is cast to int before Math.Abs, which turns the negative quantity into
                    // a positive one (-3 becomes 3).
                    buchungDispoMinus.Positionen.Add(new BuchungDispoMinusPosition { Menge = Math.Abs((int)buchungsMenge.Menge), PosRef = buchungsMenge.PosRef, Bestellnummer = _BestellNr, LaufendeNummer = _LfdNr });
                }
                this._BuchungsListe.Add(buchungDispoMinus);
            }
        }

        private BuchungDispoMinus _ErstelleBuchungsKopf(Buchungsmenge buchung)
        {
            // Bestellkonditionen is read without a null check, so it must be set whenever some
            // entry has a negative Menge. A null DruckVorgabe sets all three print flags to false.
            var buchungDispoMinus = new BuchungDispoMinus
                                     {
                                         Parameter = _ServerParameter,
                                         KeyAaus = this._Bestellkonditionen.KeyAaus,
                                         KeyAgru = this._Bestellkonditionen.KeyAgru,
                                         KeyFili = buchung.FiliKey,
                                         Buchungsdatum = this._AktuellesDatum(),
                                         DruckeKarteiKarte = this._DruckVorgabe != null && this._DruckVorgabe.Karteikarte,
                                         DruckeLieferschein = this._DruckVorgabe != null && this._DruckVorgabe.Lieferschein,
                                         DruckeEtikett = this._DruckVorgabe != null && this._DruckVorgabe.Etikett,
                                         Positionen = new List<BuchungDispoMinusPosition>()
                                     };

            return buchungDispoMinus;
        }

        private void _UebernehmeParameter(IEnumerable<Buchungsmenge> buchungsMengen, Bestellkonditionen bestellkonditionen, DruckVorgabe druckVorgabe, int bestellNr, short lfdNr)
        {
            this._BuchungsMengen = buchungsMengen;
            this._Bestellkonditionen = bestellkonditionen;
            this._DruckVorgabe = druckVorgabe;
            this._BestellNr = bestellNr;
            this._LfdNr = lfdNr;
        }
    }
}
