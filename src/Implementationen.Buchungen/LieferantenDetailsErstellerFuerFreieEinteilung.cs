/*
 * Builds one order-detail row per combination of supplier, order number and running number, using
 * only open dispos whose position reference appears in the given minus positions. The entry method
 * stores both lists, sorts the minus positions by PosRef, picks one representative dispo per
 * combination, and then builds a detail for each. Each detail walks the sorted minus positions, so
 * every position becomes one seven-character column in the inherited size and quantity strings. A
 * position with no matching dispo gets a blank column. The amounts are summed into the detail, and
 * the strings are joined into its Sortiment text. The result list comes from the base constructor
 * and is appended to on every call.
 */
namespace Implementationen.Buchungen
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using GlobaleDefinitionen;
    using GlobaleDefinitionen.Artikelverwaltung;

    /// <summary>
    /// Der Lieferanten Details Ersteller für die freie Einteilung.
    /// </summary>
    public class LieferantenDetailsErstellerFuerFreieEinteilung : LieferantenDetailsErsteller
    {
        /// <summary>
        /// Minus positions of the booking; after sorting, their order fixes the column order of
        /// every Sortiment string.
        /// </summary>
        protected IList<BuchungDispoMinusPosition> _DispoMinusPositionen;
        /// <summary>
        /// One representative dispo per supplier, order number and running number, each driving one
        /// output detail.
        /// </summary>
        protected IList<OffeneDispos> _LieferantenOffenerDispos;

        public LieferantenDetailsErstellerFuerFreieEinteilung()
            : this(new RabattErmittler())
        {
        }

        public LieferantenDetailsErstellerFuerFreieEinteilung(IRabattErmittler rabattErmittler)
            : base(rabattErmittler)
        {
        }

        #region Overrides of LieferantenDetailsErsteller

        /// <summary>
        /// Erstellt die Liste der Dispos für die Bestellung.
        /// </summary>
        public override IList<LieferantenBestellungDetails> ErstelleListeFuer(IList<BuchungDispoMinusPosition> dispoMinusPositionen, IList<OffeneDispos> offeneDisposPositionen)
        {
            // Must run first, since every later step reads these fields.
            _UebernehmeParameter(dispoMinusPositionen, offeneDisposPositionen);

            // Sorting before building details keeps the columns in ascending PosRef order for
            // every supplier.
            _SortiereDispoMinusPositionenNach();
            _ErstelleOffeneDisposFuerLieferanten(offeneDisposPositionen);
            // Appends to the inherited list, which is created once per instance.
            _ErstelleLieferantenBelstellungsDetails();

            return _LieferantenBestellungDetailsListe;
        }

        /// <summary>
        /// Sortiert die Disponegativposition nach Bestellpositionsreferenz.
        /// </summary>
        private void _SortiereDispoMinusPositionenNach()
        {
            _DispoMinusPositionen = _DispoMinusPositionen.OrderBy(x => x.PosRef).ToList();
        }

        /// <summary>
        /// Erstellt die LieferantenBestellungsDetails .
        /// </summary>
        private void _ErstelleLieferantenBelstellungsDetails()
        {
            foreach (var liefDispo in _LieferantenOffenerDispos)
            {
                _ErtelleBestellsDetailsFuer(liefDispo);
            }
        }

        /// <summary>
        /// Erstellt die Bestelldetails für die Offenen Dispos.
        /// </summary>
        private void _ErtelleBestellsDetailsFuer(OffeneDispos liefDispo)
        {
            // Clears the strings left by the previous detail; without this, columns of earlier
            // suppliers would carry over.
            _SetzeDieGroessenUndMengenStringsZurueck();

            _FuegeDetailInDieListeEin(liefDispo);
        }

        /// <summary>
        /// Fügt einen LieferantenBestellungsDetail Datensatz in die Liste ein.
        /// </summary>
        private void _FuegeDetailInDieListeEin(OffeneDispos liefDispo)
        {
            // The size and quantity strings are filled while the detail is built, so the Sortiment
            // text can only be taken afterwards.
            var detail = _ErstelleDetail(liefDispo);
            _TrageSortimentInBestellDetailEin(detail);

            _LieferantenBestellungDetailsListe.Add(detail);
        }

        /// <summary>
        /// Erstelle das Detail.
        /// </summary>
        private LieferantenBestellungDetails _ErstelleDetail(OffeneDispos liefDispo)
        {
            // Never empty here, because liefDispo comes from the same list and passed the same
            // filter; index 0 is the lowest position reference.
            var lieferrantenDispos = _HoleOffeneDisposFuerUndSortiereNach(liefDispo.bkop_key_lief, liefDispo.bpag_bestnr, liefDispo.bpag_lfd_nr);
            var bestellungsDetail = _ErstelleNeuenDetail(lieferrantenDispos[0]);
            foreach (var position in _DispoMinusPositionen)
            {
                // If several dispos share a position reference, only the first in sorted order is
                // counted.
                var lieferrantenDispo = lieferrantenDispos.FirstOrDefault(x => x.bpag_pos_ref == position.PosRef);
                if (lieferrantenDispo != null)
                {
                    _AktualisiereDetail(bestellungsDetail, lieferrantenDispo);
                }
                else
                {
                    // Keeps the column count equal to the number of minus positions, so rows for
                    // different suppliers line up.
                    _SetzeLeereGroessenUndMengen();
                }
            }

            return bestellungsDetail;
        }

        /// <summary>
        /// Getzt den Sortiment String.
        /// </summary>
        private void _TrageSortimentInBestellDetailEin(LieferantenBestellungDetails detail)
        {
            _SetzeSortimentString();
            detail.Sortiment = _Sortiment;
        }

        /// <summary>
        /// Aktualisiert das LieferantenBestellungsDetail.
        /// </summary>
        private void _AktualisiereDetail(LieferantenBestellungDetails bestellungsDetail, OffeneDispos lieferrantenDispo)
        {
            var stornierbareMenge = _BerechneDieStornierbareMenge(lieferrantenDispo);
            _SetzeGroessenUndMengen(lieferrantenDispo.grps_groesse, stornierbareMenge);
            _TrageWerteInBestelungDetailEin(bestellungsDetail, lieferrantenDispo, stornierbareMenge);
        }

        /// <summary>
        /// Trägt die Werte im BestellungsDetail ein.
        /// </summary>
        private void _TrageWerteInBestelungDetailEin(LieferantenBestellungDetails bestellungsDetail, OffeneDispos lieferrantenDispo, int stornierbareMenge)
        {
            // Unit prices are added once per matched position and are not multiplied by a
            // quantity.
            bestellungsDetail.Ek_brutto += lieferrantenDispo.bpag_ek_brutto;
            bestellungsDetail.EK_Netto += lieferrantenDispo.bpag_ek;
            bestellungsDetail.VK_Wert += lieferrantenDispo.bpag_vk_soll_brutto;
            bestellungsDetail.MengeOffen += stornierbareMenge;
            // The discount is computed per position and summed, not derived from the totals.
            bestellungsDetail.Rabatt += _RabattErmittler.BerechneRabatt(lieferrantenDispo.bpag_ek_brutto, lieferrantenDispo.bpag_ek, 0);
            bestellungsDetail.DispoSortiment.Positionen.Add(new Afsg
            {
                afsg_pos_ref = lieferrantenDispo.bpag_pos_ref,
                afsg_menge = stornierbareMenge
            });
        }

        /// <summary>
        /// Setzt die Größen und Mengen für ein Sortiment
        /// </summary>
        protected void _SetzeGroessenUndMengen(string groesse, int menge)
        {
            // PadLeft right-aligns the value in seven characters but does not shorten longer
            // values, which then widen their column.
            _Groessen += groesse.PadLeft(7);
            // The invariant culture fixes the number format regardless of the thread's culture.
            _Mengen += menge.ToString(CultureInfo.InvariantCulture).PadLeft(7);
        }

        /// <summary>
        /// Setzt die Größen und Mengen hinzu.
        /// </summary>
        protected void _SetzeLeereGroessenUndMengen()
        {
            _Groessen += string.Empty.PadLeft(7);
            _Mengen += string.Empty.PadLeft(7);
        }

        /// <summary>
        /// Berechnet die stornierbare Menge für einen Lieferanten.
        /// </summary>
        private int _BerechneDieStornierbareMenge(OffeneDispos lieferrantenDispo)
        {
            var posRef = _DispoMinusPositionen.FirstOrDefault(x => x.PosRef == lieferrantenDispo.bpag_pos_ref);
            // Open quantity is ordered minus received, with none received counted as zero; the
            // cast to int drops any fraction.
            var menge = (int)(lieferrantenDispo.bpag_menge - (lieferrantenDispo.bpag_eing_menge ?? 0));

            if (posRef != null)
            {
                // The result is the smaller of the open quantity and the minus position's
                // quantity; e.g. ordered 10, received 4 gives 6 open, so a minus quantity of 8
                // yields 6 and one of 3 yields 3.
                if (menge < posRef.Menge)
                {
                    return menge;
                }

                return posRef.Menge;
            }

            // Only reached without a matching minus position, which cannot happen for dispos that
            // passed the filter in this class.
            return menge;
        }

        /// <summary>
        /// Erstellt die neuen Bestellungsdetails.
        /// </summary>
        private LieferantenBestellungDetails _ErstelleNeuenDetail(OffeneDispos dispo)
        {
            // Starts every total at zero so the per-position additions build the sums; Sortiment
            // is filled in later.
            var details = new LieferantenBestellungDetails
            {
                bpag_key_agru = dispo.bpag_key_agru,
                bpag_key_aaus = dispo.bpag_key_aaus,
                bpag_key_fili = dispo.bpag_key_fili,
                bpag_bestnr = dispo.bpag_bestnr,
                bkop_Auftragsnr = dispo.bkop_Auftragsnr,
                bpag_lfd_nr = dispo.bpag_lfd_nr,
                fili_kurz = dispo.fili_kurz,
                bkop_key_lief = dispo.bkop_key_lief,
                Lieferant = dispo.lief_kurz,
                Sortiment = null,
                Buchungsmenge = 1,
                Menge = 1,
                bpar_liefzeit = dispo.bpar_liefzeit,
                Ek_brutto = 0,
                EK_Netto = 0,
                VK_Wert = 0,
                MengeOffen = 0,
                Rabatt = 0,
                DispoSortiment = new ArtikelSortiment()
            };
            return details;
        }

        /// <summary>
        /// Holt die Offenen Dipsos aktualisiert und sortiert.
        /// </summary>
        private IList<OffeneDispos> _HoleOffeneDisposFuerUndSortiereNach(int keyLief, int bestellNr, short lfdNr)
        {
            // The first three sort keys are fixed by the filter, so the order is effectively by
            // position reference, matching the column order.
            return _OffeneDisposPositionsListe.Where(dsp => dsp.bkop_key_lief == keyLief &&
                                                        dsp.bpag_bestnr == bestellNr &&
                                                        dsp.bpag_lfd_nr == lfdNr &&
                                                        _IstDieDispoInBuchungsPositionenVorhanden(dsp)).OrderBy(dsp => dsp.bkop_key_lief).
                ThenBy(dsp => dsp.bpag_bestnr).ThenBy(dsp => dsp.bpag_lfd_nr).ThenBy(dsp => dsp.bpag_pos_ref).ToList();
        }

        /// <summary>
        /// Erstellt eine Liste der Lieferantenoffenen Dispos.
        /// </summary>
        private void _ErstelleOffeneDisposFuerLieferanten(IEnumerable<OffeneDispos> dispoPositionen)
        {
            // Takes the first dispo of each combination in input order, then orders the
            // representatives by supplier, order number, running number and position reference.
            _LieferantenOffenerDispos = dispoPositionen.Where(_IstDieDispoInBuchungsPositionenVorhanden).GroupBy(dsp =>
                new { dsp.bkop_key_lief, dsp.bpag_bestnr, dsp.bpag_lfd_nr }).Select(x => x.First()).OrderBy(dsp => dsp.bkop_key_lief).ThenBy(dsp => dsp.bpag_bestnr).ThenBy(dsp => dsp.bpag_lfd_nr).ThenBy(dsp => dsp.bpag_pos_ref).ToList();
        }

        /// <summary>
        /// Überprüft ob der Dispodatensatz in den Pos-Mindestdatensätzen vorhanden ist.
        /// </summary>
        private bool _IstDieDispoInBuchungsPositionenVorhanden(OffeneDispos dsp)
        {
            // Linear search over the minus positions, run once for each dispo checked.
            return _DispoMinusPositionen.FirstOrDefault(x => x.PosRef == dsp.bpag_pos_ref) != null;
        }

        #endregion

        /// <summary>
        /// Übernehme die Parameter.
        /// </summary>
        private void _UebernehmeParameter(IList<BuchungDispoMinusPosition> dispoMinusPositionen, IList<OffeneDispos> offeneDisposPositionen)
        {
            _DispoMinusPositionen = dispoMinusPositionen;
            _OffeneDisposPositionsListe = offeneDisposPositionen;
        }
    }
}
