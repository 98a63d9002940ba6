/*
 * Reads transfer delivery-note positions joined with their note head, either by note or packet
 * number, or for given positions narrowed to those still open for shipping or already partly
 * moved. Every method uses the standard select set in _DefiniereGenerierteSqlStatements, so
 * filters can name lsbk columns as well as lsbp columns. Results are ordered by note key and
 * position reference.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Positionen der Transferlieferscheine (dbo.lsbp) mit der Buchungsart ihres Lieferscheins (lsbk_buchart).</summary>
    public class LsbpMapper : DatenMapper<Lsbp>, ILsbpMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = @"
SELECT lsbp.*, lsbk_buchart AS BkorBuchart
  FROM dbo.lsbp WITH (NOLOCK)
  JOIN dbo.lsbk WITH (NOLOCK)
    ON lsbk_mandant  = lsbp_mandant
   AND lsbk_key_lsbk = lsbp_key_lsbk
 WHERE lsbp_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY lsbp_key_lsbk, lsbp_pos_ref";
        }

        public IList<Lsbp> HolePositionenFuer(ServerParameter parameter, string lieferschein)
        {
            return HoleAlleFuerFilter(parameter, new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    // The two Oder conditions are wrapped in one criterion so they form a single
                    // group: a position matches if its note's number or its packet equals
                    // lieferschein.
                    FilterListe = new List<Filterkriterium>
                    {
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.Gleich, "lsbk_nummer", lieferschein),
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.Gleich, "lsbk_paket", lieferschein)
                    }
                }
            });
        }

        public ObservableCollection<Lsbp> HoleVersandPositionenFuer(ServerParameter parameter, IList<TrfsPosition> positionen)
        {
            return _HoleFuer(parameter, positionen, Filterkriterium.FilterkriteriumFuer<Lsbp>(Filtertyp.Und, Operator.GroesserAls, x => x.lsbp_menge_offen, 0));
        }

        public ObservableCollection<Lsbp> HoleEmpfangPositionenFuer(ServerParameter parameter, IList<TrfsPosition> positionen)
        {
            // Received positions are those with some quantity no longer open (menge 5 with 2 open
            // gives 3 > 0) and with status Zwischengebucht or Eingebucht.
            return _HoleFuer(parameter, positionen,
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.GroesserAls, "lsbp_menge - lsbp_menge_offen", 0),
                Filterkriterium.FilterkriteriumFuer<Lsbp>(Filtertyp.Und, Operator.SelectIn, x => x.lsbp_status,
                    new[] { (short)StatusTransfer.Zwischengebucht, (short)StatusTransfer.Eingebucht }));
        }

        private ObservableCollection<Lsbp> _HoleFuer(ServerParameter parameter, IEnumerable<TrfsPosition> positionen, params Filterkriterium[] bedingungen)
        {
            // The key filter is added after the given conditions and all of them are joined with
            // Und; a null positionen list throws in Select.
            var filter = new List<Filterkriterium>(bedingungen)
            {
                Filterkriterium.FilterkriteriumFuer<Lsbp>(Filtertyp.Und, Operator.SelectIn, x => x.lsbp_key_lsbp, positionen.Select(x => x.KeyLsbp).ToList())
            };
            return HoleAlleFuerFilter(parameter, filter);
        }
    }
}
