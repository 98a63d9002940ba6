/*
 * Builds dispo-minus bookings for fixed assortments, one booking per quantity entry whose
 * assortment number is found among the Bestellkonditionen assortments. Erzeuge resets the result
 * list, stores its arguments in fields and walks the entries branch by branch. Each matched entry
 * gets a header with the assortment name, EAN and count, plus one position per assortment line,
 * whose quantity is the line quantity scaled by the entry's assortment quantity. Entries whose
 * assortment is not found produce nothing.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using global::GlobaleDefinitionen;

    public class DispoMinusBuchungErstellerFuerSortiment : IDispoMinusBuchungErstellerFuerSortiment
    {
        protected List<BuchungDispoMinus> _BuchungsListe;
        protected IEnumerable<Buchungsmenge> _BuchungsMengen;
        protected Bestellkonditionen _Bestellkonditionen;
        protected DruckVorgabe _DruckVorgabe;
        private ServerParameter _ServerParameter;
        /// <summary>
        /// Source of the booking date for each header. As an internal delegate it can be replaced
        /// inside the assembly.
        /// </summary>
        internal Func<DateTime> _AktuellesDatum = () => DatumsHelper.Jetzt();

        /// <summary>
        /// Returns an empty list when no entry has a negative Sortimentsmenge. Once one entry does,
        /// every entry in buchungsMengen is processed, including those with zero or positive
        /// Sortimentsmenge. DispoMinusBuchungErsteller passes only negative ones.
        /// </summary>
        public List<BuchungDispoMinus> Erzeuge(ServerParameter serverParameter,
                                               IList<Buchungsmenge> buchungsMengen,
                                               Bestellkonditionen bestellkonditionen,
                                               DruckVorgabe druckVorgabe)
        {
            _ServerParameter = serverParameter;
            this._ErstelleLeereBuchungsListe();
            if (!this._KoennenBuchungenFuerDieSortimenteErstelletWerden(buchungsMengen))
            {
                return _BuchungsListe;
            }

            this._UbernehmeParameter(buchungsMengen, bestellkonditionen, druckVorgabe);

            this._ErzeugeBuchungen();
            return this._BuchungsListe;
        }

        private bool _KoennenBuchungenFuerDieSortimenteErstelletWerden(IEnumerable<Buchungsmenge> buchungsMengen)
        {
            return buchungsMengen.Any(b => b.Sortimentsmenge < 0);
        }

        private void _ErzeugeBuchungen()
        {
            // Yields one entry per FiliKey, in order of first appearance. It serves only to supply
            // the branch keys for the loop below.
            IEnumerable<Buchungsmenge> buchungenGruppiertNachFiliale = this._GruppiereBuchungenNachFilialen();

            this._ErstelleBuchungenFuerFilialen(buchungenGruppiertNachFiliale);
        }

        private void _ErstelleBuchungenFuerFilialen(IEnumerable<Buchungsmenge> buchungenGruppiertNachFiliale)
        {
            foreach (var buchung in buchungenGruppiertNachFiliale)
            {
                // Collects all entries of the branch in input order. Each entry becomes its own
                // booking, so one branch can get several.
                IEnumerable<Buchungsmenge> buchungsSortimente = this._ErmittleBuchungsSortimenteFuerEineFiliale(buchung.FiliKey);

                this._ErstelleBuchungenFuerEineFiliale(buchungsSortimente);
            }
        }

        private void _ErstelleBuchungenFuerEineFiliale(IEnumerable<Buchungsmenge> buchungsSortimente)
        {
            foreach (var buchung in buchungsSortimente)
            {
                this._ErstelleBuchungMitPositionenFuerEinSortiment(buchung);
            }
        }

        private void _ErstelleBuchungMitPositionenFuerEinSortiment(Buchungsmenge buchung)
        {
            // A null result means no assortment with this number exists, and the entry is skipped
            // without a booking.
            var festSortimentsListe = this._ErmittleFestsortiment(buchung);
            if (festSortimentsListe == null)
            {
                return;
            }

            // Reached only with a found assortment, which implies _Bestellkonditionen is not null.
            // This lets the header read KeyAaus and KeyAgru.
            var buchungDispoMinus = this._ErstelleBuchungsKopf(buchung, festSortimentsListe);
            this._ErstellePositionen(buchungDispoMinus, buchung, festSortimentsListe);
            this._BuchungsListe.Add(buchungDispoMinus);
        }

        private void _ErstellePositionen(BuchungDispoMinus buchungDispoMinus, Buchungsmenge sortiment, ArtikelSortiment festSortimentsListe)
        {
            foreach (var position in festSortimentsListe.Positionen)
            {
                // The position quantity is the absolute value of Sortimentsmenge times afsg_menge:
                // Sortimentsmenge -2 and afsg_menge 3 give 6. Bestellnummer and LaufendeNummer are
                // not set here.
                buchungDispoMinus.Positionen.Add(new BuchungDispoMinusPosition
                                                  {
                                                      Menge = Math.Abs(sortiment.Sortimentsmenge * position.afsg_menge),
                                                      PosRef = position.afsg_pos_ref
                                                  });
            }
        }

        private BuchungDispoMinus _ErstelleBuchungsKopf(Buchungsmenge buchung, ArtikelSortiment sortiment)
        {
            // FsName is the assortment number formatted with the invariant culture. FsAnzahl is
            // the absolute count, so -2 becomes 2. A null DruckVorgabe sets all print flags to
            // false.
            var buchungDispoMinus = new BuchungDispoMinus
                                     {
                                         Parameter = _ServerParameter,
                                         KeyAaus = this._Bestellkonditionen.KeyAaus,
                                         KeyAgru = this._Bestellkonditionen.KeyAgru,
                                         KeyFili = buchung.FiliKey,
                                         FsName = buchung.AfskSortiment.ToString(CultureInfo.InvariantCulture),
                                         FsEan = sortiment.Kopf.afsk_eannr,
                                         FsAnzahl = Math.Abs(buchung.Sortimentsmenge),
                                         Buchungsdatum = this._AktuellesDatum(),
                                         DruckeKarteiKarte = this._DruckVorgabe != null && this._DruckVorgabe.Karteikarte,
                                         DruckeLieferschein = this._DruckVorgabe != null && this._DruckVorgabe.Lieferschein,
                                         DruckeEtikett = this._DruckVorgabe != null && this._DruckVorgabe.Etikett,
                                         Positionen = new List<BuchungDispoMinusPosition>()
                                     };

            return buchungDispoMinus;
        }

        private ArtikelSortiment _ErmittleFestsortiment(Buchungsmenge buchung)
        {
            // The first assortment whose afsk_sortiment matches wins. A null Bestellkonditionen, a
            // null Sortimente or no match yields null.
            ArtikelSortiment sortiment = this._Bestellkonditionen != null && this._Bestellkonditionen.Sortimente != null
                                          ? this._Bestellkonditionen.Sortimente.FirstOrDefault(x => x.Kopf.afsk_sortiment == buchung.AfskSortiment)
                                          : null;

            return sortiment;
        }

        private IEnumerable<Buchungsmenge> _ErmittleBuchungsSortimenteFuerEineFiliale(int keyFili)
        {
            // ToList fixes the selection before the caller iterates it.
            return this._BuchungsMengen.Where(b => b.FiliKey == keyFili).ToList();
        }

        private IEnumerable<Buchungsmenge> _GruppiereBuchungenNachFilialen()
        {
          
            // GroupBy followed by First keeps the first entry of each branch key, so keys 5, 7, 5
            // yield the entries for 5 and 7.
            return this._BuchungsMengen.GroupBy(b => new { b.FiliKey }).Select(lst => lst.First()).ToList<Buchungsmenge>();
        }

        private void _ErstelleLeereBuchungsListe()
        {
            // Creates a fresh list on each call, so bookings from an earlier Erzeuge call are not
            // mixed into the new result.
            this._BuchungsListe = new List<BuchungDispoMinus>();
        }

        private void _UbernehmeParameter(IEnumerable<Buchungsmenge> buchungsMengen,
                                         Bestellkonditionen bestellkonditionen,
                                         DruckVorgabe druckVorgabe)
        {
            this._BuchungsMengen = buchungsMengen;
            this._Bestellkonditionen = bestellkonditionen;
            this._DruckVorgabe = druckVorgabe;
        }
    }
}
