/*
 * Loads goods receipts (wkop/wpar) with their size rows (wpag) for invoice control. Both queries
 * share _SqlWareneingaenge and _SqlSortierung and differ only in how ivop is joined: the
 * select-all statement joins positions by article, and HoleZugeordneteFuerFilter joins them only
 * through existing wezi assignments and their invoice heads. _LiesDatenInListeAus folds the
 * one-row-per-size result into one InvWareneingang per wkop and wpar key pair, collects its sizes,
 * and then builds each element's Sortiment from the received and still-open quantity of every
 * size.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Wareneingaenge (wkop/wpar) des Artikels einer Rechnungsposition (ivop) mit ihren Groessen (wpag);
    /// je Paket ein Element, das Sortiment "PosRef::WeMenge;;offene Menge@@..." (offen: nicht in wezi zugeordnet).
    /// </summary>
    public class InvWareneingangMapper : DatenMapper<InvWareneingang>, IInvWareneingangMapper
    {
        /// <summary>
        /// The correlated subquery sums every wezi quantity booked against a wpag, and COALESCE
        /// turns "no assignments" into 0. DISTINCT drops the repeated size rows that arise when
        /// several ivop rows join on the same article.
        /// </summary>
        private const string _SqlWareneingaenge = @"
SELECT DISTINCT wkop.wkop_key_wkop, wkop.wkop_eingangsdatum, wkop.wkop_key_lief, wkop.wkop_key_fili, wkop.wkop_beig,
       wpar.wpar_key_wpar, wpar.wpar_key_agru, agru.agru_warengrp, agru.agru_key_saison,
       wpag.wpag_key_wpag, wpag.wpag_pos_ref, wpag.wpag_menge, wpag.wpag_ek_brutto, wpag.wpag_ek_netto, wpag.wpag_key_akez,
       (SELECT COALESCE(SUM(wezi.wezi_menge), 0) FROM dbo.wezi wezi WITH (NOLOCK) WHERE wezi.wezi_key_wpag = wpag.wpag_key_wpag) AS wezi_menge
  FROM dbo.wkop wkop WITH (NOLOCK)
  JOIN dbo.wpar wpar WITH (NOLOCK) ON wpar.wpar_key_wkop = wkop.wkop_key_wkop
  JOIN dbo.wpag wpag WITH (NOLOCK) ON wpag.wpag_key_wpar = wpar.wpar_key_wpar AND wpag.wpag_key_wkop = wkop.wkop_key_wkop
  LEFT JOIN dbo.agru agru WITH (NOLOCK) ON agru.agru_mandant = @Mandant AND agru.agru_key_agru = wpar.wpar_key_agru";

        /// <summary>
        /// Sorting by receipt, then wpar, then position reference sets the order of each element's
        /// sizes, and with it the order of Sortiment.
        /// </summary>
        private const string _SqlSortierung = @"
 ORDER BY wkop.wkop_key_wkop, wpar.wpar_key_wpar, wpag.wpag_pos_ref";

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // Joins ivop on the article key only, so any receipt of an article that appears on a
            // selected position qualifies, whether it is assigned or not.
            _SqlSelectAlle = _SqlWareneingaenge + @"
  JOIN dbo.ivop ivop WITH (NOLOCK) ON ivop.ivop_key_agru = wpar.wpar_key_agru
 WHERE 1 = 1 " + PlatzhalterWhere + _SqlSortierung;
        }

        /// <summary>Die Wareneingaenge, die Positionen (ivop) von Rechnungen (ivok) des Filters zugeordnet sind (wezi).</summary>
        public ObservableCollection<InvWareneingang> HoleZugeordneteFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            // Here ivop is reached only through an existing wezi row for the size, and ivok is
            // joined so that filters can use head columns.
            return _HoleAlleFuerFilter(serverParameter, filterkriterien, _SqlWareneingaenge + @"
  JOIN dbo.wezi zu WITH (NOLOCK) ON zu.wezi_key_wpag = wpag.wpag_key_wpag
  JOIN dbo.ivop ivop WITH (NOLOCK) ON ivop.ivop_key_ivod = zu.wezi_key_ivod AND ivop.ivop_key_ivok = zu.wezi_key_ivok AND ivop.ivop_key_ivop = zu.wezi_key_ivop
  JOIN dbo.ivok ivok WITH (NOLOCK) ON ivok.ivok_key_ivod = ivop.ivop_key_ivod AND ivok.ivok_key_ivok = ivop.ivop_key_ivok
 WHERE 1 = 1 " + PlatzhalterWhere + _SqlSortierung);
        }

        protected override void _LiesDatenInListeAus(IDataReader reader, IList<InvWareneingang> ergebnisliste)
        {
            // Holds, per element, the open quantity of each size in the same order as its
            // Groessen; the index i in the final Join relies on both lists growing together.
            var offen = new Dictionary<InvWareneingang, List<int>>();
            while (reader.Read())
            {
                var keyWkop = _ErmittleWert<int>(reader, "wkop_key_wkop");
                var keyWpar = _ErmittleWert<int>(reader, "wpar_key_wpar");
                // A linear search over the elements built so far, so the rows of one key pair need
                // not be adjacent; the cost grows with the number of receipts.
                var we = ergebnisliste.FirstOrDefault(x => x.KeyWkop == keyWkop && x.KeyWpar == keyWpar);
                if (we == null)
                {
                    // Header fields are taken from the first row of the key pair; later rows only
                    // add sizes.
                    we = new InvWareneingang
                    {
                        KeyWkop = keyWkop,
                        KeyWpar = keyWpar,
                        KeyAgru = _ErmittleWert<int>(reader, "wpar_key_agru"),
                        Wareneingangsdatum = _ErmittleWert<System.DateTime>(reader, "wkop_eingangsdatum"),
                        KeyLief = _ErmittleWert<int>(reader, "wkop_key_lief"),
                        KeyFili = _ErmittleWert<int?>(reader, "wkop_key_fili"),
                        WkopBeig = _ErmittleWert<string>(reader, "wkop_beig"),
                        AgruWarengrp = _ErmittleWert<string>(reader, "agru_warengrp"),
                        AgruKeySaison = _ErmittleWert<short?>(reader, "agru_key_saison")
                    };
                    ergebnisliste.Add(we);
                    // The open list is created together with the element, so offen[we] exists for
                    // every element added here.
                    offen[we] = new List<int>();
                }
                var groesse = new InvGroesse
                {
                    KeyWpag = _ErmittleWert<int>(reader, "wpag_key_wpag"),
                    PosRef = _ErmittleWert<int>(reader, "wpag_pos_ref"),
                    WeMenge = _ErmittleWert<int>(reader, "wpag_menge"),
                    EkBruttoWe = _ErmittleWert<decimal>(reader, "wpag_ek_brutto"),
                    EkNettoWe = _ErmittleWert<decimal>(reader, "wpag_ek_netto"),
                    KeyAkez = _ErmittleWert<int>(reader, "wpag_key_akez")
                };
                we.Groessen.Add(groesse);
                // Open quantity is received minus assigned: 10 received and 4 in wezi gives 6.
                // Nothing clamps this value at 0.
                offen[we].Add(groesse.WeMenge - _ErmittleWert<int>(reader, "wezi_menge"));
            }
            foreach (var we in ergebnisliste)
            {
                // Example: sizes with PosRef 1 (10 received, 6 open) and PosRef 2 (5 received, 5
                // open) give "1::10;;6@@2::5;;5".
                we.Sortiment = string.Join("@@", we.Groessen.Select((x, i) => x.PosRef + "::" + x.WeMenge + ";;" + offen[we][i]));
            }
        }
    }
}
