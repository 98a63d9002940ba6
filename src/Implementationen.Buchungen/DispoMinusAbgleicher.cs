/*
 * Reconciles a list of DispoMinus bookings against open dispositions. Aktualisiere copies the
 * incoming bookings into a result list and validates them. It then fetches the open dispos once,
 * using the server parameters and keys of the first booking, and reconciles each booking that has
 * positions. Per booking, a blank FsName with FsNummer 0 selects free allocation, otherwise fixed
 * assortment. The open dispos of the booking's branch are filtered from the fetched list and
 * passed to an abgleicher that the factory builds for that allocation kind. Bookings left without
 * positions are dropped from the result, and each abgleicher's messages and order details are
 * gathered into Meldungen and BestellSortimente.
 */
using GlobaleDefinitionen;
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using System.Data;
using ElvoNex.Datenzugriff.Artikelverwaltung;

namespace Implementationen.Buchungen
{
    /// <summary>
    /// Abgleich von DispoMinus-Buchungen
    /// </summary>
    public class DispoMinusAbgleicher : IDispoMinusAbgleicher
    {
        #region Felder
        /// <summary>
        /// Taken from the first booking only and passed to HoleOffeneDispos, so every booking in a
        /// call is matched against the dispos fetched for these keys.
        /// </summary>
        private int _KeyAgru;
        private byte _KeyAaus;
        /// <summary>
        /// Replaced by a fresh instance from the factory for each booking that is reconciled.
        /// </summary>
        private IBuchungsAbgleicherBasis _Abgleicher;
        private readonly IBuchungsAbgleicherFabrik _BuchungsAbgleicherFabrik;
        private readonly IOffeneDisposService _OffeneDisposImplementation;
        /// <summary>
        /// The caller's list; it is only enumerated, never modified, so removals from the result
        /// list cannot disturb the loop in _GleichDispoMinusAb.
        /// </summary>
        private IList<BuchungDispoMinus> _AbzugleichendeBuchungen;
        /// <summary>
        /// The result list; it holds the entries of the input list, minus removed bookings, with
        /// positions replaced by the abgleicher's output.
        /// </summary>
        private IList<BuchungDispoMinus> _AbgleichsBuchungen;
        private ServerParameter _ServerParameter;
        /// <summary>
        /// Set per booking by _SetzeDispoEinteilungFuer and read later by _Aktualisiere and
        /// _HoleOffeneDisposFuerSortiment, so it must be set before either runs.
        /// </summary>
        protected DispoEinteilung _DispoEinteilung;
        /// <summary>
        /// Fetched once per Aktualisiere call and then filtered per booking by branch and
        /// assortment.
        /// </summary>
        protected IList<OffeneDispos> _OffeneDispos;
        #endregion
        #region Eigenschaften
        /// <summary>
        /// Recreated at the start of every Aktualisiere call, so it holds only the messages of the
        /// latest call; read it afterwards.
        /// </summary>
        public IList<string> Meldungen { get; set; }

        public IList<LieferantenBestellungDetails> BestellSortimente { get; set; }
        #endregion
        #region Konstruktoren
        /// <summary>
        /// Initialisiert eine neue Instanz vom Typ <see cref="DispoMinusAbgleicher"/>
        /// </summary>
        public DispoMinusAbgleicher()
            : this(new BuchungsAbgleicherFabrik(), new OffeneDisposImplementation())
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz vom Typ <see cref="DispoMinusAbgleicher"/>
        /// </summary>
        /// <param name="buchungsAbgleicherFabrik"></param>
        /// <param name="offeneDisposImplementation"></param>
        public DispoMinusAbgleicher(IBuchungsAbgleicherFabrik buchungsAbgleicherFabrik, IOffeneDisposService offeneDisposImplementation)
        {
            _BuchungsAbgleicherFabrik = buchungsAbgleicherFabrik;
            _OffeneDisposImplementation = offeneDisposImplementation;
        }
        #endregion
        /// <summary>
        /// Aktualisiert die Buchungen
        /// </summary>
        /// <param name="buchungen"></param>
        /// <returns>die aktualisierten Buchungen</returns>
        public IList<IBuchung> Aktualisiere(IList<BuchungDispoMinus> buchungen)
        {
            // Resets messages, order details and the result list before any check runs, so an
            // early return yields an empty list rather than data from a previous call.
            _InitialisiereDaten(buchungen);


            if (!_KannBuchungAktualisiertWerden())
            {
                // The returned list is empty when the data were invalid or no open dispos exist.
                // It is an unchanged copy of all bookings when order number and sequence number
                // are already filled in.
                return _ErstelleBuchungslisteAusDenAbgleichsBuchungen();
            }
            _GleichDispoMinusAb();

            return _ErstelleBuchungslisteAusDenAbgleichsBuchungen();
        }

        /// <summary>
        /// Initialisiert die Daten
        /// </summary>
        /// <param name="buchungen">die Buchungen die abzugleichen sind</param>
        private void _InitialisiereDaten(IList<BuchungDispoMinus> buchungen)
        {
            Meldungen = new List<string>();
            BestellSortimente = new List<LieferantenBestellungDetails>();
            _AbgleichsBuchungen = new List<BuchungDispoMinus>();
            _AbzugleichendeBuchungen = buchungen;
        }

        /// <summary>
        /// Prüft ob Buchungen aktualisiert werden können
        /// </summary>
        /// <returns>true: Wenn Buchungen aktualisiert werden können</returns>
        private bool _KannBuchungAktualisiertWerden()
        {
            if (!_SindBuchungsDatenGueltig())
            {
                return false;
            }

            _ErstelleAbgleichsBuchungen();

            // Short-circuits: when the first booking with positions already carries Bestellnummer
            // and LaufendeNummer above zero, no dispos are fetched, and the full copy made just
            // above is returned unchanged.
            return !_SindBestellnummerUndLaufendeNummerEingetragen()
                   && _HatDerArtikelOffeneDispos();
        }

        /// <summary>
        /// Prüft ob die Buchungsdaten gültig sind.
        /// </summary>
        /// <returns></returns>
        private bool _SindBuchungsDatenGueltig()
        {
            return !_SindDieBuchungenUngueltigOderLeer()
                && _KoennenServerParameterUndArtikelDatenUebernommenWerden();
        }

        /// <summary>
        /// Prüft ob die Buchungen ungültig oder leer sind
        /// </summary>
        /// <returns></returns>
        private bool _SindDieBuchungenUngueltigOderLeer()
        {
            var istListeLeer = _AbzugleichendeBuchungen == null
                               || _AbzugleichendeBuchungen.Count == 0;

            if (istListeLeer)
            {
                Meldungen.Add("Buchungen nicht vorhanden.");
            }
            return istListeLeer;
        }

        /// <summary>
        /// Überträgt die Serverparameter und den Artikel und prüft ob diese vorhanden sind
        /// </summary>
        private bool _KoennenServerParameterUndArtikelDatenUebernommenWerden()
        {
            // Only the first booking is checked; its parameters and keys stand for the whole list.
            if (_AbzugleichendeBuchungen[0].Parameter == null)
            {
                Meldungen.Add("Serverparameter sind nicht bei den Buchungen vorhanden.");
                return false;
            }
            _UebernehmeBuchungsDaten();
            return true;
        }

        private void _UebernehmeBuchungsDaten()
        {
            _ServerParameter = _AbzugleichendeBuchungen[0].Parameter;
            _KeyAgru = _AbzugleichendeBuchungen[0].KeyAgru;
            _KeyAaus = _AbzugleichendeBuchungen[0].KeyAaus;
        }

        /// <summary>
        /// Erstellt die zu Abgleichenden Buchungen
        /// </summary>
        private void _ErstelleAbgleichsBuchungen()
        {
            // A shallow copy, so removing entries from the result never changes the caller's list.
            _AbgleichsBuchungen = new List<BuchungDispoMinus>(_AbzugleichendeBuchungen);
        }

        /// <summary>
        /// Prüft ob Bestellnummer und Laufende Nummer eingetragen sind
        /// </summary>
        private bool _SindBestellnummerUndLaufendeNummerEingetragen()
        {
            // Only the first position of the first booking that has positions decides; later
            // bookings are not checked.
            var erstePosition = _AbzugleichendeBuchungen.FirstOrDefault(b => b.HatPositionen());

            return erstePosition != null
                   && erstePosition.Positionen[0].Bestellnummer > 0
                   && erstePosition.Positionen[0].LaufendeNummer > 0;
        }

        /// <summary>
        /// Prüft ob der Artikel offene Dispos hat
        /// </summary>
        private bool _HatDerArtikelOffeneDispos()
        {
            _HoleOffeneDispos();

            return _SindDieOffenenDisposUngueltigOderLeer();
        }

        /// <summary>
        /// Holt offene Dispos
        /// </summary>
        private void _HoleOffeneDispos()
        {
            _OffeneDispos = _OffeneDisposImplementation.HoleOffeneDispos(_ServerParameter, _KeyAgru, _KeyAaus);
        }

        /// <summary>
        /// Prüft ob die offenen Dispos ungültug daer leer sind
        /// </summary>
        /// <returns></returns>
        private bool _SindDieOffenenDisposUngueltigOderLeer()
        {
            // Despite the method name, the result is true when dispos exist, which is what
            // _HatDerArtikelOffeneDispos returns to mean "can be reconciled".
            var hatDiePositionFehler = _OffeneDispos != null && _OffeneDispos.Count > 0;


            if (!hatDiePositionFehler)
            {
                // Clears the copy made earlier so that the caller receives no bookings when there
                // is nothing to reconcile against.
                _AbgleichsBuchungen = new List<BuchungDispoMinus>();
                Meldungen.Add("Keine offene Dispos vorhanden.");
            }
            return hatDiePositionFehler;
        }

        /// <summary>
        /// Erstellt die Rückgabeliste
        /// </summary>
        /// <returns></returns>
        private IList<IBuchung> _ErstelleBuchungslisteAusDenAbgleichsBuchungen()
        {
            return new List<IBuchung>(_AbgleichsBuchungen);
        }

        /// <summary>
        /// Gleicht DispoMinus ab
        /// </summary>
        private void _GleichDispoMinusAb()
        {
            // The Where predicate has a side effect: a booking that is null or has no positions is
            // removed from the result list with a message, and only the rest are reconciled.
            foreach (var buchung in _AbzugleichendeBuchungen.Where(_KannEinBuchungsabgleichDurchGefuehrtWerden))
            {
                _GleicheDieBuchungenAb(buchung);
            }
        }

        /// <summary>
        /// Gleicht die Buchungen ab
        /// </summary>
        /// <param name="buchung"></param>
        private void _GleicheDieBuchungenAb(BuchungDispoMinus buchung)
        {
            _SetzeDispoEinteilungFuer(buchung);
            _Aktualisiere(buchung);
        }

        /// <summary>
        /// Aktualisiert die Buchungen.
        /// </summary>
        /// <param name="buchung"></param>
        private void _Aktualisiere(BuchungDispoMinus buchung)
        {
            // For free allocation, a booking falls back to the fixed-assortment path when its
            // branch has no free dispos. _DispoEinteilung stays FreieEinteilung in that case,
            // which changes how _HoleOffeneDisposFuerSortiment filters.
            if (_DispoEinteilung == DispoEinteilung.FreieEinteilung)
            {
                _AktualisiereFuerFreieEinteilung(buchung);
                return;
            }

            _AktualisiereFuerSortiment(buchung);
        }

        /// <summary>
        /// Aktualisiert die Buchungen für die freie Einteilung
        /// </summary>
        /// <param name="buchung"></param>
        private void _AktualisiereFuerFreieEinteilung(BuchungDispoMinus buchung)
        {
            var offeneDisposFuerFiliale = _HoleOffeneDisposFuerFreieEinteilung(buchung.KeyFili);

            if (offeneDisposFuerFiliale != null && offeneDisposFuerFiliale.Count > 0)
            {
                _AktualisiereDieBuchung(DispoEinteilung.FreieEinteilung, buchung, offeneDisposFuerFiliale);
                return;
            }

            // Example: booking with empty FsName, FsNummer 0, KeyFili 3, and the only dispo of
            // branch 3 has fs name "A". The free filter finds nothing, and here the one-argument
            // overload returns dispo "A", which is reconciled as Festsortiment.
            _AktualisiereFuerSortiment(buchung);
        }

        private void _AktualisiereFuerSortiment(BuchungDispoMinus buchung)
        {
            var offeneDisposFuerSortiment = _HoleOffeneDisposFuerSortiment(buchung.KeyFili, buchung.FsName, buchung.FsEan);

            if (offeneDisposFuerSortiment == null || offeneDisposFuerSortiment.Count == 0)
            {
                // The booking is dropped from the result; the message is added regardless of why
                // the filtered list was empty.
                _EntferneBuchung(buchung, "Es konnten keine Dispositionen storniert werden, da keine offenen Dispos vorhanden sind.");
                return;
            }
            _AktualisiereDieBuchung(DispoEinteilung.Festsortiment, buchung, offeneDisposFuerSortiment);
        }

        /// <summary>
        /// Aktualisiert die Buchung
        /// </summary>
        /// <param name="status"></param>
        /// <param name="buchung"></param>
        /// <param name="offeneDisposFuerFiliale"></param>
        private void _AktualisiereDieBuchung(DispoEinteilung status, BuchungDispoMinus buchung, IList<OffeneDispos> offeneDisposFuerFiliale)
        {
            _ErmittleAbgleicher(status);
            // The positions the abgleicher returns replace the booking's positions; an empty or
            // null result removes the booking instead.
            var positionen = _Abgleicher.GleicheAb(buchung, offeneDisposFuerFiliale);
            _UebernehmeDatenVomAbgleicher(buchung, positionen);

        }

        private void _SetzeDispoEinteilungFuer(BuchungDispoMinus buchung)
        {
            // Both conditions are needed for free allocation; a name without a number, or a number
            // without a name, counts as fixed assortment.
            _DispoEinteilung = string.IsNullOrEmpty(buchung.FsName)
                               && buchung.FsNummer == 0
                ? DispoEinteilung.FreieEinteilung
                : DispoEinteilung.Festsortiment;
        }

        /// <summary>
        /// Ermittelt den Abgleicher
        /// </summary>
        /// <param name="offeneDisposStatus"></param>
        private void _ErmittleAbgleicher(DispoEinteilung offeneDisposStatus)
        {
            _Abgleicher = _BuchungsAbgleicherFabrik.ErzeugeAbgleichHelper(offeneDisposStatus);
        }

        /// <summary>
        /// Überträgt Daten vom Abgleicher
        /// </summary>
        /// <param name="buchung"></param>
        /// <param name="positionen"></param>
        private void _UebernehmeDatenVomAbgleicher(BuchungDispoMinus buchung,
                                                   IList<BuchungDispoMinusPosition> positionen)
        {
            // Order details and messages are collected before the position check, so they are kept
            // even for a booking that is then removed.
            _ErstelleLieferantenBestellungsDetails();
            _FuegeMeldungenZusammen();

            if (positionen == null || positionen.Count == 0)
            {
                _AbgleichsBuchungen.Remove(buchung);
                return;
            }

            var abgleichsBuchung = _ErmittleAbgleichsBuchung(buchung);
            abgleichsBuchung.Positionen = positionen;
        }

        private void _FuegeMeldungenZusammen()
        {
            if (_Abgleicher.Meldungen == null || _Abgleicher.Meldungen.Count == 0)
            {
                return;
            }
            foreach (var meldung in _Abgleicher.Meldungen)
            {
                Meldungen.Add(meldung);
            }
        }

        private BuchungDispoMinus _ErmittleAbgleichsBuchung(BuchungDispoMinus buchung)
        {
            // Finds the entry in the result list that equals the processed booking, so the new
            // positions land on the object the caller receives.
            var indexInAbgleichsBuchungen = _AbgleichsBuchungen.IndexOf(buchung);
            return _AbgleichsBuchungen[indexInAbgleichsBuchungen];
        }

        private void _ErstelleLieferantenBestellungsDetails()
        {
            if (_Abgleicher.BestellungDetails == null || _Abgleicher.BestellungDetails.Count == 0)
            {
                return;
            }

            foreach (var bd in _Abgleicher.BestellungDetails)
            {
                BestellSortimente.Add(bd);
            }
        }

        private IList<OffeneDispos> _HoleOffeneDisposFuerFreieEinteilung(int keyFili)
        {
            // The comparison uppercases the name, so "frei", "Frei" and "FREI" all count as free,
            // as does an empty or null name.
            return _OffeneDispos.Where(op => op.bpag_key_fili == keyFili
                                             && (string.IsNullOrEmpty(op.bafs_fs_name) || op.bafs_fs_name.ToUpper() == "FREI")).ToList();
        }

        private List<OffeneDispos> _HoleOffeneDisposFuerSortiment(int keyFili)
        {
            // The complement of the free filter within the branch: any dispo with a non-empty name
            // other than FREI in any letter case.
            return _OffeneDispos.Where(op => op.bpag_key_fili == keyFili
                                             && !string.IsNullOrEmpty(op.bafs_fs_name)
                                             && op.bafs_fs_name.ToUpper() != "FREI").ToList();
        }

        /// <summary>
        /// Holt die Offenen Dispos für ein Festsortiment
        /// </summary>
        /// <param name="keyFili"></param>
        /// <param name="fsName"></param>
        /// <param name="fsEan"></param>
        /// <returns></returns>
        protected IList<OffeneDispos> _HoleOffeneDisposFuerSortiment(int keyFili, string fsName, string fsEan)
        {
            // A booking that is really fixed assortment is matched by EAN and then by name. A free
            // booking that fell back here takes every non-free dispo of its branch.
            return _DispoEinteilung != DispoEinteilung.FreieEinteilung
                ? _ErmittleOffeneDispoFuerSortiment(keyFili, fsName, fsEan)
                : _HoleOffeneDisposFuerSortiment(keyFili);
        }

        private List<OffeneDispos> _ErmittleOffeneDispoFuerSortiment(int keyFili, string fsName, string fsEan)
        {
            var positionenBeiEan = new List<OffeneDispos>();
            if (!string.IsNullOrEmpty(fsEan))
            {
                positionenBeiEan = _OffeneDispos.Where(op => op.bpag_key_fili == keyFili
                                                                         && op.bpar_fs_eannr != null
                                                                         && op.bpar_fs_eannr.Trim() == fsEan.Trim()).ToList();
            }

            // The name is only tried when the EAN is empty or matches nothing. A null fsName
            // yields an empty list, since the null check rejects every dispo.
            if (positionenBeiEan.Count == 0)
            {
                positionenBeiEan = _OffeneDispos.Where(
                    op => op.bpag_key_fili == keyFili && op.bafs_fs_name != null && fsName != null
                          && op.bafs_fs_name.ToUpper() == fsName.ToUpper()).ToList();
            }
            return positionenBeiEan;
        }

        /// <summary>
        /// Prüft ob ein Buchungsabgleich dirchgeführt werden kann
        /// </summary>
        /// <param name="buchung"></param>
        /// <returns></returns>
        private bool _KannEinBuchungsabgleichDurchGefuehrtWerden(BuchungDispoMinus buchung)
        {
            if (buchung != null && buchung.Positionen != null && buchung.Positionen.Count > 0)
            {
                return true;
            }

            // Remove(null) is passed through when the booking itself is null; the message is the
            // same as for an empty input list.
            _EntferneBuchung(buchung, "Buchungen nicht vorhanden.");
            return false;
        }

        private void _EntferneBuchung(BuchungDispoMinus buchung, string meldung)
        {
            _AbgleichsBuchungen.Remove(buchung);
            Meldungen.Add(meldung);
        }
    }
}
