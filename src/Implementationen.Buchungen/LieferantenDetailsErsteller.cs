namespace Implementationen.Buchungen
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using GlobaleDefinitionen;
    using GlobaleDefinitionen.Artikelverwaltung;

    /// <summary>
    /// Basisklasse um die Bestellungsdetails einzeln dutchzugehen.
    /// </summary>
    public class LieferantenDetailsErsteller : ILieferantenDetailsErsteller
    {
        /// <summary>
        /// Liste der Positionen.
        /// </summary>
        private IEnumerable<OffeneDispos> _PositionsListe;

        /// <summary>
        /// Die Positionen des Sortiments.
        /// </summary>
        private ObservableCollection<Afsg> _Positionen;

        /// <summary>
        /// Die Lieferanten Details.
        /// </summary>
        protected IList<LieferantenBestellungDetails> _LieferantenBestellungDetailsListe;

        /// <summary>
        /// Offene Dispos Positionsliste.
        /// </summary>
        protected IList<OffeneDispos> _OffeneDisposPositionsListe;

        /// <summary>
        /// Der Rabatt Ermittler.
        /// </summary>
        protected IRabattErmittler _RabattErmittler;

        /// <summary>
        /// Die Groessen.
        /// </summary>
        protected string _Groessen;

        /// <summary>
        /// Die Mengen.
        /// </summary>
        protected string _Mengen;

        /// <summary>
        /// Das Sortiment
        /// </summary>
        protected string _Sortiment;

        /// <summary>
        /// Von welchem Lieferanten.
        /// </summary>
        protected OffeneDispos _OffeneDispos;

        /// <summary>
        /// EK Brutto
        /// </summary>
        private decimal _EkBrutto;

        /// <summary>
        /// EK Netto
        /// </summary>
        private decimal _EkNetto;

        /// <summary>
        /// Menge Offen
        /// </summary>
        private decimal _MegeOffen;

        /// <summary>
        /// Rabatt
        /// </summary>
        private decimal _Rabatt;

        /// <summary>
        /// VK Wert
        /// </summary>
        private decimal _VkWert;

        /// <summary>
        /// Die Sortiment Kopf.
        /// </summary>
        private Afsk _Kopf;

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the LieferantenDetailsErsteller class.
        /// </summary>
        public LieferantenDetailsErsteller()
            : this(new RabattErmittler())
        {
        }

        /// <summary>
        /// Initializes a new instance of the LieferantenDetailsErsteller class.
        /// </summary>
        public LieferantenDetailsErsteller(IRabattErmittler rabattErmittler)
        {
            _RabattErmittler = rabattErmittler;
            // Created once per instance and only appended to, so every call adds to the entries
            // returned by earlier calls.
            _LieferantenBestellungDetailsListe = new List<LieferantenBestellungDetails>();
        }

        #endregion

        #region Implementation of ILieferantenDetailsErsteller

        /// <summary>
        /// Erstellt die Liste der Dispos für die Bestellung.
        /// </summary>
        public IList<LieferantenBestellungDetails> ErstelleListeFuer(IList<OffeneDispos> dispos,
            IList<OffeneDispos> dispoPositionen)
        {
            // Kept in a field because the helper steps read it instead of taking parameters.
            _OffeneDisposPositionsListe = dispoPositionen;

            // Each element yields exactly one entry, even when two share bpag_bestnr and
            // bpag_lfd_nr.
            foreach (var offeneDispos in dispos)
            {
                _FuegeArtikelSortimentInDieListeEin(offeneDispos);
            }

            return _LieferantenBestellungDetailsListe;
        }

        /// <summary>
        /// Fügt ein Artikelsortiment in die Liste hinzu.
        /// </summary>
        private void _FuegeArtikelSortimentInDieListeEin(OffeneDispos dispo)
        {
            // The following steps all read this field, so calls on one instance must not overlap.
            _OffeneDispos = dispo;
            _LieferantenBestellungDetailsListe.Add(_ErzeugeDetails());
        }

        /// <summary>
        /// Erzeugt die Lieferanten Details.
        /// </summary>
        private LieferantenBestellungDetails _ErzeugeDetails()
        {
            // Must run first: the sums below enumerate _PositionsListe. Rabatt must follow EK
            // brutto and EK netto because it reads both.
            _ErstellePositionsListeFuerEinSortiment();
            _BerechneEkBruttoFuerSortiment();
            _BerechneEkNettoFuerSortiment();
            _BerechneRabatt();
            _BerechneMengeOffen();
            _BerechneVkWert();
            _SetzeSortimentKopf();
            _SetzeSortiment();

            var details = new LieferantenBestellungDetails
            {
                bpag_key_agru = _OffeneDispos.bpag_key_agru,
                bpag_key_aaus = _OffeneDispos.bpag_key_aaus,
                bpag_key_fili = _OffeneDispos.bpag_key_fili,
                bpag_bestnr = _OffeneDispos.bpag_bestnr,
                bkop_Auftragsnr = _OffeneDispos.bkop_Auftragsnr,
                bpag_lfd_nr = _OffeneDispos.bpag_lfd_nr,
                fili_kurz = _OffeneDispos.fili_kurz,
                Lieferant = _OffeneDispos.lief_kurz,
                bpar_fs_eannr = _OffeneDispos.bpar_fs_eannr,
                Sortiment = _Sortiment,
                Menge = _OffeneDispos.bpar_fs_anzahl ?? 0,
                bpar_liefzeit = _OffeneDispos.bpar_liefzeit,
                Ek_brutto = _EkBrutto,
                EK_Netto = _EkNetto,
                VK_Wert = _VkWert,
                MengeOffen = _MegeOffen,
                Rabatt = _Rabatt,
                DispoSortiment = new ArtikelSortiment
                {
                    Positionen = _Positionen,
                    Kopf = _Kopf,
                }
            };

            return details;
        }

        /// <summary>
        /// Berechnet den VK Wert.
        /// </summary>
        private void _BerechneVkWert()
        {
            // Sum of price times quantity, e.g. 10.00 × 3 + 12.50 × 2 = 55.00. No match gives 0.
            _VkWert = _PositionsListe.Aggregate(0m, (current, dispos) => current + (dispos.bpag_vk_soll_brutto * dispos.bpag_menge));
        }

        /// <summary>
        /// Berechnet den Rabatt.
        /// </summary>
        private void _BerechneRabatt()
        {
            // Uses the order totals, not per-position values.
            _Rabatt = _RabattErmittler.BerechneRabatt(_EkBrutto, _EkNetto, 0);
        }

        /// <summary>
        /// Erstellt die Liste der Positionen für die Datensätze.
        /// </summary>
        private void _ErstellePositionsListeFuerEinSortiment()
        {
            // Deferred query that reads _OffeneDispos on each enumeration, so it is re-evaluated
            // by every sum and must be used before _OffeneDispos changes.
            _PositionsListe = _OffeneDisposPositionsListe.Where(x => x.bpag_lfd_nr == _OffeneDispos.bpag_lfd_nr && x.bpag_bestnr == _OffeneDispos.bpag_bestnr);
        }

        /// <summary>
        /// Berechnet EK brutto.
        /// </summary>
        private void _BerechneEkBruttoFuerSortiment()
        {
            _EkBrutto = _PositionsListe.Aggregate(0m, (current, dispos) => current + (dispos.bpag_ek_brutto * dispos.bpag_menge));
        }

        /// <summary>
        /// Berechne EK Netto
        /// </summary>
        private void _BerechneEkNettoFuerSortiment()
        {
            _EkNetto = _PositionsListe.Aggregate(0m, (current, dispos) => current + (dispos.bpag_ek * dispos.bpag_menge));
        }

        /// <summary>
        /// Berchne Menge Offen.
        /// </summary>
        private void _BerechneMengeOffen()
        {
            // Ordered minus received, with no received quantity counted as 0, e.g. 10 − 4 = 6. Not
            // clamped, so an over-delivered position lowers the total.
            _MegeOffen = _PositionsListe.Aggregate(0m, (current, offeneDispos) => current + (offeneDispos.bpag_menge - (offeneDispos.bpag_eing_menge ?? 0)));
        }

        /// <summary>
        /// Setzt den Sortimentskopf.
        /// </summary>
        private void _SetzeSortimentKopf()
        {
            _Kopf = new Afsk
            {
                afsk_sortiment = (short)_OffeneDispos.bafs_fs_nr,
                afsk_bez = _OffeneDispos.bafs_fs_name
            };
        }

        /// <summary>
        /// Setzt den Sortiment-Strings.
        /// </summary>
        private void _SetzeSortiment()
        {
            // A new collection per entry, because DispoSortiment keeps a reference to it.
            _Positionen = new ObservableCollection<Afsg>();
            // Both strings grow with +=, so they must be emptied before each entry.
            _SetzeDieGroessenUndMengenStringsZurueck();
            // Ordered by bpag_pos_ref, which fixes the column order of the Sortiment string.
            var positionen = _HoleBestellPositionen();
            foreach (var position in positionen)
            {
                _FuegePositionInDieListeEin(position);
            }

            _SetzeSortimentString();
        }

        /// <summary>
        /// Setzt die Groessen und Mengen zurueck.
        /// </summary>
        protected void _SetzeDieGroessenUndMengenStringsZurueck()
        {
            _Groessen = string.Empty;
            _Mengen = string.Empty;
        }

        /// <summary>
        /// Setzt den Sortimentsstring.
        /// </summary>
        protected void _SetzeSortimentString()
        {
            // Sizes on the first line, quantities on the second, separated by CRLF, e.g. sizes S,
            // M and quantities 3, 12 give "      S      M" and "      3     12".
            _Sortiment = string.Format("{0}\r\n{1}", _Groessen, _Mengen);
        }

        /// <summary>
        /// Fügt die Position in die Liste ein.
        /// </summary>
        private void _FuegePositionInDieListeEin(OffeneDispos position)
        {
            _ErstelleSortimetsListe(position);

            _SetzeGroessenUndMengen(position);
        }

        /// <summary>
        /// Template Method
        /// Setzt die Groessen und Mengen fuer die Position.
        /// </summary>
        protected virtual void _SetzeGroessenUndMengen(OffeneDispos position)
        {
            // Each column is right-aligned to 7 characters. Longer values are not cut, so they
            // shift the following columns. A missing quantity gives a blank column, and the number
            // is formatted with the current culture.
            _Groessen += position.grps_groesse.PadLeft(7);
            _Mengen += position.bafs_menge.ToString().PadLeft(7);
        }

        /// <summary>
        /// Erstellt die Sortimentsliste für die einzelnen Positionen.
        /// </summary>
        private void _ErstelleSortimetsListe(OffeneDispos position)
        {
            // A missing quantity counts as 0, and the cast drops any fractional part.
            _Positionen.Add(new Afsg { afsg_pos_ref = position.bpag_pos_ref, afsg_menge = (int)(position.bafs_menge ?? 0) });
        }

        /// <summary>
        /// Holt die Bestell-Positionen für das Sortiment.
        /// </summary>
        protected IEnumerable<OffeneDispos> _HoleBestellPositionen()
        {
            // Same filter as _ErstellePositionsListeFuerEinSortiment, but ordered for display.
            return
                _OffeneDisposPositionsListe.Where(x => x.bpag_bestnr == _OffeneDispos.bpag_bestnr && x.bpag_lfd_nr == _OffeneDispos.bpag_lfd_nr)
                    .OrderBy(x => x.bpag_pos_ref);
        }

        /// <summary>
        /// Erstellt die Liste für die Bestellungsdaten.
        /// </summary>
        public virtual IList<LieferantenBestellungDetails> ErstelleListeFuer(IList<BuchungDispoMinusPosition> dispoMinusPositionen, IList<OffeneDispos> offeneDisposPositionen)
        {
            // This overload only works in a derived class that overrides it.
            throw new NotSupportedException();
        }

        #endregion
    }
}
