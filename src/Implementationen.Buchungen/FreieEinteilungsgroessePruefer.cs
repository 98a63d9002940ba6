/*
 * Narrows a list of open dispos to those matching one size's position reference, keeping a single
 * entry per supplier. The arguments are checked first, and the filtered, supplier-grouped list is
 * returned as a new list.
 */
namespace Implementationen.Buchungen
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using GlobaleDefinitionen;
    using GlobaleDefinitionen.Artikelverwaltung;

    /// <summary>
    /// Prueft die freie Einteilungsgröße.
    /// </summary>
    public class FreieEinteilungsgroessePruefer : IFreieEinteilungsgroessePruefer
    {
        /// <inheritdoc />
        /// <summary>
        /// Erstelle die Liste der offenen Dispos der Lieferanten.
        /// </summary>
        public IList<OffeneDispos> ErstelleListeOffenerDisposUndGruppiertNachLieferanten(
            BuchungDispoMinusPosition groesse,
            IList<OffeneDispos> offeneDispos)
        {
            // Validates before LINQ runs, so a null or empty input fails here with an
            // ArgumentNullException rather than inside the query.
            _PruefeParameter(groesse, offeneDispos);

            // GroupBy keeps groups in the order their keys first appear, and First() takes the
            // earliest dispo per supplier; e.g. matches with suppliers 10, 10, 20 yield two
            // entries, the first supplier-10 dispo followed by the supplier-20 one.
            return offeneDispos.Where(x => x.bpag_pos_ref == groesse.PosRef)
                .GroupBy(op => new { op.bkop_key_lief }).Select(x => x.First()).ToList();
        }

        private void _PruefeParameter(BuchungDispoMinusPosition groesse, IList<OffeneDispos> offeneDispos)
        {
            if (groesse == null)
            {
                throw new ArgumentNullException();
            }

            // An empty list is rejected the same way as a null one.
            if ((offeneDispos == null) || (offeneDispos.Count == 0))
            {
                throw new ArgumentNullException();
            }
        }
    }
}
