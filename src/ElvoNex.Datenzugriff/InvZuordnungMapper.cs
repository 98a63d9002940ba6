/*
 * Loads the invoice positions (ivop) chosen by the caller's filters, each with its invoice header
 * (ivok), the quantity already assigned to goods receipts (wezi) and the prices of the receipt
 * position (wpag) of its first assignment. The rows are folded into one InvRechnungsposition per
 * invoice and article, with one InvGroesse per row. HoleRechnungsMitWareneingangspositionen runs
 * this query and the assigned-receipts query of InvWareneingangMapper with the same filters, and
 * keeps both results in Ergebnis.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Positionen (ivop) von Rechnungen (ivok), je Artikel eine Rechnungsposition mit ihren Groessen (Menge, offen =
    /// nicht zugeordnet, die erste Zuordnung wezi mit ihrem Wareneingang wpag: Preise, Zuordnung akez), und die
    /// Wareneingaenge, die ihnen schon zugeordnet sind.
    /// </summary>
    public class InvZuordnungMapper : DatenMapper<InvRechnungsposition>, IInvZuordnungMapper
    {
        /// <summary>
        /// Correlated subquery tail that picks the wezi rows of the current ivop row by its three
        /// keys. It is concatenated three times into the select: for the summed quantity, for the
        /// lowest wezi key and for the wpag lookup, so all three see the same assignments.
        /// </summary>
        private const string _SqlZuordnung = @"
  FROM dbo.wezi wezi WITH (NOLOCK)
 WHERE wezi.wezi_key_ivod = ivop.ivop_key_ivod AND wezi.wezi_key_ivok = ivop.ivop_key_ivok AND wezi.wezi_key_ivop = ivop.ivop_key_ivop";

        public InvPositionenUndWareneingang Ergebnis { get; private set; }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // The wpag join goes through the wezi row with the lowest key, so a position assigned
            // to several receipts shows the prices of that first receipt only. Without any wezi
            // row the lookup yields NULL and the join finds nothing. Sorting by article first
            // keeps each article's sizes together in pos_ref order.
            _SqlSelectAlle = @"
SELECT ivok.ivok_key_ivod, ivok.ivok_key_ivok, ivok.ivok_rechnungsnr, ivok.ivok_rechnungsdatum,
       ivop.ivop_key_ivop, ivop.ivop_key_agru, ivop.ivop_pos_ref, ivop.ivop_menge,
       (SELECT COALESCE(SUM(wezi.wezi_menge), 0)" + _SqlZuordnung + @") AS wezi_menge,
       (SELECT MIN(wezi.wezi_key_wezi)" + _SqlZuordnung + @") AS wezi_key_wezi,
       ivok.ivok_key_lief, wkop.wkop_key_fili, wpag.wpag_key_wkop, wpag.wpag_key_wpar, wpag.wpag_key_wpag, wpag.wpag_key_akez,
       wpag.wpag_ek_brutto, wpag.wpag_ek_netto
  FROM dbo.ivok ivok WITH (NOLOCK)
  JOIN dbo.ivop ivop WITH (NOLOCK) ON ivop.ivop_key_ivod = ivok.ivok_key_ivod AND ivop.ivop_key_ivok = ivok.ivok_key_ivok
  LEFT JOIN dbo.wpag wpag WITH (NOLOCK) ON wpag.wpag_mandant = @Mandant
       AND wpag.wpag_key_wpag = (SELECT erste.wezi_key_wpag FROM dbo.wezi erste WHERE erste.wezi_key_wezi = (SELECT MIN(wezi.wezi_key_wezi)" + _SqlZuordnung + @"))
  LEFT JOIN dbo.wkop wkop WITH (NOLOCK) ON wkop.wkop_key_wkop = wpag.wpag_key_wkop
 WHERE 1 = 1 " + PlatzhalterWhere + @"
 ORDER BY ivop.ivop_key_agru, ivop.ivop_pos_ref, ivop.ivop_key_ivop";
        }

        public void HoleRechnungsMitWareneingangspositionen(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            // The receipt mapper shares this mapper's DbZugriff. The positions are read first,
            // then the receipts, both with the same filter list.
            var wareneingaenge = new InvWareneingangMapper();
            wareneingaenge.InitialisiereMapper(DbZugriff);
            Ergebnis = new InvPositionenUndWareneingang
            {
                Rechnungspositionen = HoleAlleFuerFilter(serverParameter, filterkriterien),
                Wareneingang = wareneingaenge.HoleZugeordneteFuerFilter(serverParameter, filterkriterien)
            };
        }

        protected override void _LiesDatenInListeAus(IDataReader reader, IList<InvRechnungsposition> ergebnisliste)
        {
            while (reader.Read())
            {
                var keyIvod = _ErmittleWert<int>(reader, "ivok_key_ivod");
                var keyIvok = _ErmittleWert<short>(reader, "ivok_key_ivok");
                var keyAgru = _ErmittleWert<int>(reader, "ivop_key_agru");
                // Groups by invoice (ivod, ivok) and article. The search covers the whole list
                // because, under the article-first sort, rows of one article from different
                // invoices arrive interleaved.
                var position = ergebnisliste.FirstOrDefault(x => x.KeyIvod == keyIvod && x.KeyIvok == keyIvok && x.KeyAgru == keyAgru);
                if (position == null)
                {
                    // Supplier, branch and receipt keys and the header data come from the first
                    // row of the group; later rows of that group do not overwrite them.
                    position = new InvRechnungsposition
                    {
                        KeyIvod = keyIvod,
                        KeyIvok = keyIvok,
                        KeyAgru = keyAgru,
                        KeyLief = _ErmittleWert<int>(reader, "ivok_key_lief"),
                        KeyFili = _ErmittleWert<int>(reader, "wkop_key_fili"),
                        KeyWkop = _ErmittleWert<int>(reader, "wpag_key_wkop"),
                        KeyWpar = _ErmittleWert<short>(reader, "wpag_key_wpar"),
                        RechnungsNr = _ErmittleWert<string>(reader, "ivok_rechnungsnr"),
                        Rechnungsdatum = _ErmittleWert<DateTime>(reader, "ivok_rechnungsdatum")
                    };
                    ergebnisliste.Add(position);
                }
                // menge fills both WeMenge and the open quantity: 10 invoiced and 4 already
                // assigned give WeMenge 10 and Offen 6.
                var menge = _ErmittleWert<int>(reader, "ivop_menge");
                position.Groessen.Add(new InvGroesse
                {
                    KeyIvop = _ErmittleWert<int>(reader, "ivop_key_ivop"),
                    PosRef = _ErmittleWert<int>(reader, "ivop_pos_ref"),
                    WeMenge = menge,
                    Offen = menge - _ErmittleWert<int>(reader, "wezi_menge"),
                    KeyWezi = _ErmittleWert<int>(reader, "wezi_key_wezi"),
                    KeyWpag = _ErmittleWert<int>(reader, "wpag_key_wpag"),
                    KeyAkez = _ErmittleWert<int>(reader, "wpag_key_akez"),
                    EkBruttoWe = _ErmittleWert<decimal>(reader, "wpag_ek_brutto"),
                    EkNettoWe = _ErmittleWert<decimal>(reader, "wpag_ek_netto")
                });
            }
            foreach (var position in ergebnisliste)
            {
                // The size summary is built only after all rows are read, so it covers every size:
                // pos_ref::quantity;;open, joined by @@. For example, sizes 3 (10, 6 open) and 4
                // (5, 5 open) give "3::10;;6@@4::5;;5".
                position.Sortiment = string.Join("@@", position.Groessen.Select(x => x.PosRef + "::" + x.WeMenge + ";;" + x.Offen));
            }
        }
    }
}
