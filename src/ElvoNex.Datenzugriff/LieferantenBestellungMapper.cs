/*
 * Loads supplier orders in two ways: by a set of order numbers, or by a filter on status, order
 * day, season, order property and document number, plus open quantity and article data taken from
 * the order positions. Order-level conditions go to _HoleAlleFuerFilter as Filterkriterium lists.
 * A FilterWandler turns the position conditions into SQL, which goes into an EXISTS subquery in
 * place of the WHERE placeholder. The values for that subquery are kept in _Positionsparameter
 * only while the query runs, and the _ErstelleParameterliste override merges them into the base
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Bestellungen (bkop) mit dem Kurznamen und den EDI-Angaben des Lieferanten. Die Artikelfilter (LIKE-Muster, "%" allein filtert nicht)
    /// und "nur offene Positionen" gelten ueber die Positionen (bpag) der Bestellung.</summary>
    public class LieferantenBestellungMapper : DatenMapper<LieferantenBestellung>, ILieferantenBestellungMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = @"
SELECT bkop_bestnr, bkop_auftragsnr, bkop_key_lief, bkop_key_saison, bkop_beig, bkop_statusbest, bkop_bestellt, bkop_art_edi,
       lief_kurz AS Lieferant, lief_edem_empf, lief_edi_abrufart, lief_key_mkto_abruf, lief_key_mkto_versand
  FROM dbo.bkop WITH (NOLOCK)
  LEFT JOIN dbo.lief WITH (NOLOCK) ON lief_mandant = bkop_mandant AND lief_key_lief = bkop_key_lief
 WHERE bkop_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY bkop_bestnr";
        }

        public ObservableCollection<LieferantenBestellung> LadeAlleBestellungenFuerFilter(ServerParameter serverParameter, int status, DateTime? datum,
            string lieferantenArtikelNummer, string eigeneArtikelNummer, string bestellEigenschaft, bool alleAuftragpositionenAnzeigen,
            string belegnummer, string modell, int keySaison)
        {
            _Initialisiere();
            var filter = new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bkop_statusbest", (short)status)
            };
            if (datum.HasValue)
            {
                // The day is used as a half-open range: a datum at 14:30 on day D gives
                // bkop_bestellt >= D 00:00 and < D+1 00:00, so the time part of datum and of the
                // stored value does not matter.
                filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.GroesserGleich, "bkop_bestellt", datum.Value.Date));
                filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.KleinerAls, "bkop_bestellt", datum.Value.Date.AddDays(1)));
            }
            // A season key of 0 means no season filter.
            if (keySaison != 0)
            {
                filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bkop_key_saison", (short)keySaison));
            }
            ArtikelFilter.HaengeAn(filter, "bkop_beig", bestellEigenschaft);
            ArtikelFilter.HaengeAn(filter, "bkop_auftragsnr", belegnummer);

            var positionsFilter = new List<Filterkriterium>();
            // Without this condition every position counts; with it only positions still awaiting
            // goods count. For example, menge 10 with no received quantity gives 10 > 0 and
            // counts, while menge 10 with 10 received gives 0 and does not.
            if (!alleAuftragpositionenAnzeigen)
            {
                positionsFilter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.GroesserAls, "bpag_menge - COALESCE(bpag_eing_menge, 0)", 0));
            }
            ArtikelFilter.HaengeAn(positionsFilter, "agru_libez", lieferantenArtikelNummer);
            ArtikelFilter.HaengeAn(positionsFilter, "agru_anr", eigeneArtikelNummer);
            ArtikelFilter.HaengeAn(positionsFilter, "agru_limod", modell);
            // With no position condition the plain statement is used, so orders are kept even if
            // they have no positions.
            if (positionsFilter.Count == 0)
            {
                return _HoleAlleFuerFilter(serverParameter, filter, _SqlSelectAlle);
            }

            var wandler = new FilterWandler();
            var bedingung = wandler.Wandle(positionsFilter);
            // All position conditions sit in one EXISTS, so an order matches only if a single
            // position meets all of them together. PlatzhalterWhere is appended again after the
            // subquery so the order-level filter can still be inserted there.
            var sql = _SqlSelectAlle.Replace(PlatzhalterWhere, @"
   AND EXISTS (SELECT 1 FROM dbo.bpag WITH (NOLOCK)
                 JOIN dbo.agru WITH (NOLOCK) ON agru_mandant = bpag_mandant AND agru_key_agru = bpag_key_agru
                WHERE bpag_mandant = bkop_mandant AND bpag_bestnr = bkop_bestnr AND " + bedingung.Replace("@f", "@p") + ")" + PlatzhalterWhere);
            // The keys get the same @f to @p renaming as the condition text, so each placeholder
            // in the subquery finds its value.
            _Positionsparameter = new Dictionary<string, object>();
            foreach (var eintrag in wandler.Parameter)
            {
                _Positionsparameter[eintrag.Key.Replace("@f", "@p")] = eintrag.Value;
            }
            try
            {
                return _HoleAlleFuerFilter(serverParameter, filter, sql);
            }
            finally
            {
                // Cleared in finally, even when the query throws, so later queries of this
                // instance do not receive these parameters.
                _Positionsparameter = null;
            }
        }

        public ObservableCollection<LieferantenBestellung> LadeBestellungenFuer(ServerParameter serverParameter, List<int> bestellnummern)
        {
            _Initialisiere();
            return _HoleAlleFuerFilter(serverParameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.SelectIn, "bkop_bestnr", bestellnummern ?? new List<int>())
            }, _SqlSelectAlle);
        }

        private Dictionary<string, object> _Positionsparameter;

        protected override Dictionary<string, object> _ErstelleParameterliste()
        {
            var parameter = base._ErstelleParameterliste();
            if (_Positionsparameter != null)
            {
                foreach (var eintrag in _Positionsparameter)
                {
                    parameter[eintrag.Key] = eintrag.Value;
                }
            }
            return parameter;
        }
    }
}
