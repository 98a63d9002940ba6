/*
 * Checks whether a list of booking positions fits a list of size entries, and whether an
 * assortment's sizes also occur in other order assortments. PruefeSortimentsgroessen stores both
 * lists in fields and then runs its checks in a fixed order. Both lists must be filled and of
 * equal count. Every position needs a size entry with the same bpag_pos_ref. Each position's Menge
 * must be a whole multiple of its entry's bafs_menge, with the same multiple as the first
 * position. The two public GibtEs methods ignore those fields and compare size sets by position
 * reference.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public class SortimentsGroessenPruefer : ISortimentsGroessenPruefer
    {
        private IList<BuchungDispoMinusPosition> _Buchungspositionen;
        private IList<OffeneDispos> _Groessen;

        public bool PruefeSortimentsgroessen(IList<BuchungDispoMinusPosition> buchungspositionen, IList<OffeneDispos> groessen)
        {
            // Must run first, because every later check reads the fields rather than the
            // parameters; the fields are overwritten on each call.
            _UebernehmeParameter(buchungspositionen, groessen);

            return _PassenListenZusammen();
        }

        private bool _PassenListenZusammen()
        {
            // The order matters: later checks dereference both lists and index element zero, so
            // the null and empty test has to come before them.
            if (false == _SindDieListenGefuellt())
            {
                return false;
            }

            if (false == _HabenDieListenDieGleicheLaenge())
            {
                return false;
            }

            if (false == _SindDieGroessenGleich())
            {
                return false;
            }

            if (false == _PassenDieMengenZusammen())
            {
                return false;
            }

            return true;
        }

        private bool _PassenDieMengenZusammen()
        {
            // For example, a first position with Menge 12 and bafs_menge 4 gives 3, so a position
            // with Menge 10 and bafs_menge 5, which gives 2, fails.
            int fsAnzahl = _BerechneSortimentsanzahlFuerDieErsteGroesse();

            foreach (BuchungDispoMinusPosition position in _Buchungspositionen)
            {
                if (false == _PasseMengeZusammen(position, fsAnzahl))
                {
                    return false;
                }
            }

            return true;
        }

        private bool _PasseMengeZusammen(BuchungDispoMinusPosition position, int fsAnzahl)
        {
            var dispos = _FindeDiePassendeGroesseZurPosition(position);

            // The cast to int truncates, so Menge 10 with bafs_menge 4 gives 2; the remainder test
            // on the next line rejects such cases.
            int anzahl = (null == dispos.bafs_menge || 0 == dispos.bafs_menge) ? 0 : (int)((decimal)position.Menge / (decimal)dispos.bafs_menge);
            return fsAnzahl == anzahl && _IstDieMengeEinVielfachesDesSortiments(position);
        }

        private int _BerechneSortimentsanzahlFuerDieErsteGroesse()
        {
            var falpos = _FindeDiePassendeGroesseZurPosition(_Buchungspositionen[0]);
            // A missing or zero bafs_menge yields 0 rather than dividing by zero.
            if (null == falpos.bafs_menge || 0 == falpos.bafs_menge)
            {
                return 0;
            }

            int result = (int)((decimal)_Buchungspositionen[0].Menge / (decimal)falpos.bafs_menge);
            return result;
        }

        private bool _IstDieMengeEinVielfachesDesSortiments(BuchungDispoMinusPosition position)
        {
            OffeneDispos dispo = _FindeDiePassendeGroesseZurPosition(position);
            // A null or zero bafs_menge fails here, even when both counts were 0 and matched
            // above.
            if (dispo == null || dispo.bafs_menge == null || dispo.bafs_menge == 0)
            {
                return false;
            }

            decimal ergebnis = (decimal)position.Menge % ((decimal)dispo.bafs_menge);
            return ergebnis == 0;
        }

        private bool _SindDieGroessenGleich()
        {
            return _Buchungspositionen.All(position => _IstDieGroesseGleich(position));
        }

        private bool _IstDieGroesseGleich(BuchungDispoMinusPosition position)
        {
            var gr = _FindeDiePassendeGroesseZurPosition(position);
            return null != gr;
        }

        private OffeneDispos _FindeDiePassendeGroesseZurPosition(BuchungDispoMinusPosition position)
        {
            // Matches on bpag_pos_ref only, and the first matching entry wins; returns null when
            // none matches.
            return _Groessen.FirstOrDefault(gr => (gr.bpag_pos_ref == position.PosRef));
        }

        private bool _HabenDieListenDieGleicheLaenge()
        {
            return (_Groessen.Count == _Buchungspositionen.Count);
        }

        private bool _SindDieListenGefuellt()
        {
            if ((null == _Buchungspositionen) || (_Buchungspositionen.Count == 0))
            {
                return false;
            }

            if ((null == _Groessen) || (_Groessen.Count == 0))
            {
                return false;
            }

            return true;
        }

        private void _UebernehmeParameter(IList<BuchungDispoMinusPosition> buchungspositionen, IList<OffeneDispos> groessen)
        {
            _Buchungspositionen = buchungspositionen;
            _Groessen = groessen;
        }

        public bool GibtEsDieGroessenBeiDenAnderenSortimenten(IList<OffeneDispos> groessen, IList<OffeneDispos> bestellSortimente, IList<OffeneDispos> offeneDispos)
        {
            // The reference name and number come from groessen[0], which the earlier empty check
            // does not cover. Only assortments that differ in bafs_fs_name or bafs_fs_nr, and
            // whose sizes match groessen, are counted.
            var anderenSortimente = bestellSortimente.Where(p =>
                         ((p.bafs_fs_name != (groessen[0]).bafs_fs_name) || (p.bafs_fs_nr != (groessen[0]).bafs_fs_nr))
                         && _VergleicheGroessen(HoleGroessenZuSortiment(p, offeneDispos), groessen)
                     ).ToList();

            return anderenSortimente.Count > 0;

        }

        public IList<OffeneDispos> HoleGroessenZuSortiment(OffeneDispos sortiment, IEnumerable<OffeneDispos> offeneDispos)
        {
            // An entry belongs to an assortment when both bpag_bestnr and bpag_lfd_nr are equal;
            // the non-short-circuit & gives the same result as && here.
            return offeneDispos.Where(op => op.bpag_bestnr == sortiment.bpag_bestnr
                                            & op.bpag_lfd_nr == sortiment.bpag_lfd_nr).ToList();
        }

        private bool _VergleicheGroessen(ICollection<OffeneDispos> sortiment, ICollection<OffeneDispos> gesamtDistributionsstellen)
        {
            // Compares the two sets by count and by bpag_pos_ref membership, so the order of
            // elements does not matter.
            return sortiment.Count == gesamtDistributionsstellen.Count
                && sortiment.All(position => _IstDieDispoVorhanden(position, gesamtDistributionsstellen));
        }

        private bool _IstDieDispoVorhanden(OffeneDispos dispo, IEnumerable<OffeneDispos> sortiment)
        {
            return sortiment.FirstOrDefault(position => position.bpag_pos_ref == dispo.bpag_pos_ref) != null;
        }
        
        /// <summary>
        /// Looks for an assortment with the same name and number but a different bkop_key_lief
        /// whose size set matches; the given assortment's sizes are fetched again for each
        /// candidate.
        /// </summary>
        public bool GibtEsDasSortimentBeiDenAnderenLieferanten(OffeneDispos sortiment, IList<OffeneDispos> bestellSortimente, IList<OffeneDispos> offeneDispos)
        {
            //Sortimente eines anderen Lieferanten aus der Artikelliste holen.
            List<OffeneDispos> anderenSortimente =
            bestellSortimente.Where(p =>
                (p.bafs_fs_name == sortiment.bafs_fs_name)
                && (p.bafs_fs_nr == sortiment.bafs_fs_nr)
                && (p.bkop_key_lief != sortiment.bkop_key_lief)
                && (_VergleicheGroessen(HoleGroessenZuSortiment(p, offeneDispos), HoleGroessenZuSortiment(sortiment, offeneDispos)))
            ).ToList();

            return anderenSortimente.Count > 0;
        }
    }
}
