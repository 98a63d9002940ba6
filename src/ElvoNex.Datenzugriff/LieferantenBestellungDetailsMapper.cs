/*
 * Loads order positions with order, branch, supplier and article data for a list of order numbers.
 * Results can be limited to open positions and narrowed by up to three article LIKE patterns.
 * LadeBestellungDetailsFuerFilter builds the filter list and runs the shared select through the
 * base mapper, while ArtikelFilter decides for each pattern whether it becomes a filter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Positionen (bpag) der Bestellungen mit Filiale, Lieferant und Artikel; ohne alleAuftragpositionenAnzeigen nur die
    /// noch offenen (Menge groesser als Eingangsmenge). Die Artikelfilter sind LIKE-Muster; "%" allein filtert nicht.</summary>
    public class LieferantenBestellungDetailsMapper : DatenMapper<LieferantenBestellungDetails>, ILieferantenBestellungDetailsMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            // The inner join on agru drops positions whose article row is missing, while branch
            // and supplier are optional. VK_Wert uses the full ordered quantity, not the open one:
            // 4 at 29.90 gives 119.60.
            _SqlSelectAlle = @"
SELECT bpag_key_agru, bpag_key_aaus, bpag_key_fili, bpag_bestnr, bpag_lfd_nr,
       bkop_bestnr, bkop_auftragsnr AS bkop_Auftragsnr, bkop_key_lief, fili_kurz, lief_kurz AS Lieferant,
       CAST(bpag_menge AS integer) AS Menge, bpag_ek_brutto AS Ek_brutto, bpag_ek AS EK_Netto,
       bpag_vk_soll_brutto * bpag_menge AS VK_Wert, bpag_menge - COALESCE(bpag_eing_menge, 0) AS MengeOffen
  FROM dbo.bpag WITH (NOLOCK)
  JOIN dbo.bkop WITH (NOLOCK) ON bkop_mandant = bpag_mandant AND bkop_bestnr = bpag_bestnr
  JOIN dbo.agru WITH (NOLOCK) ON agru_mandant = bpag_mandant AND agru_key_agru = bpag_key_agru
  LEFT JOIN dbo.fili WITH (NOLOCK) ON fili_mandant = bpag_mandant AND fili_key_fili = bpag_key_fili
  LEFT JOIN dbo.lief WITH (NOLOCK) ON lief_mandant = bkop_mandant AND lief_key_lief = bkop_key_lief
 WHERE bpag_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY bpag_bestnr, bpag_lfd_nr";
        }

        public ObservableCollection<LieferantenBestellungDetails> LadeBestellungDetailsFuerFilter(ServerParameter serverParameter, List<int> bestellNummern,
            bool alleAuftragpositionenAnzeigen, string lieferantenArtikelNummer, string eigeneArtikelNummer, string artikelModell)
        {
            _Initialisiere();
            // A null order list becomes an empty one, so the SelectIn filter is always built from
            // a list.
            var filter = new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.SelectIn, "bpag_bestnr", bestellNummern ?? new List<int>())
            };
            if (!alleAuftragpositionenAnzeigen)
            {
                // Open means ordered minus received is above 0, with a missing received quantity
                // counted as 0: 10 ordered and 10 received is left out.
                filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.GroesserAls, "bpag_menge - COALESCE(bpag_eing_menge, 0)", 0));
            }
            ArtikelFilter.HaengeAn(filter, "agru_libez", lieferantenArtikelNummer);
            ArtikelFilter.HaengeAn(filter, "agru_anr", eigeneArtikelNummer);
            ArtikelFilter.HaengeAn(filter, "agru_limod", artikelModell);
            return _HoleAlleFuerFilter(serverParameter, filter, _SqlSelectAlle);
        }
    }

    /// <summary>Ein LIKE-Filter auf ein Artikelfeld, wenn das Muster mehr als "%" ist.</summary>
    internal static class ArtikelFilter
    {
        internal static void HaengeAn(IList<Filterkriterium> filter, string feld, string muster)
        {
            // Null, empty or a lone "%" adds nothing, since that pattern would match every
            // non-null value; "AB%" adds a LIKE on the field.
            if (!string.IsNullOrEmpty(muster) && muster != "%")
            {
                filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Like, feld, muster));
            }
        }
    }
}
