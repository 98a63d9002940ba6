/*
 * Summarises the unprocessed entries of dbo.imexpr, those with imexpr_bearbeitet = 0. HoleAnzahl
 * returns one Imexpr per type and status pair, with its count and earliest date. HoleAeltesteDatum
 * returns the earliest date over all of them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Abbildungen.Auswertung;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Liest das Schnittstellenprotokoll imexpr aus: was noch nicht bearbeitet ist, je Art und Status.</summary>
    public class ImexprMapper : DatenMapper<Imexpr>, IImexprMapper
    {
        /// <summary>
        /// The count and the MIN date are aliased to imexpr_anzahl and imexpr_datum, so the grouped
        /// rows come back under imexpr column names.
        /// </summary>
        private const string _SqlAnzahl = @"
SELECT imexpr_type, imexpr_status, COUNT(*) AS imexpr_anzahl, MIN(imexpr_datum) AS imexpr_datum
  FROM dbo.imexpr WITH (NOLOCK)
 WHERE imexpr_bearbeitet = 0
 GROUP BY imexpr_type, imexpr_status
 ORDER BY imexpr_type, imexpr_status";

        private const string _SqlAeltesteDatum = @"
SELECT MIN(imexpr_datum)
  FROM dbo.imexpr WITH (NOLOCK)
 WHERE imexpr_bearbeitet = 0";

        public ObservableCollection<Imexpr> HoleAnzahl(ServerParameter serverParameter)
        {
            // The statement contains no PlatzhalterWhere, and the filter list passed is empty.
            return _HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>(), _SqlAnzahl);
        }

        public DateTime? HoleAeltesteDatum(ServerParameter serverParameter)
        {
            _PruefeServerParameter(serverParameter);
            // With no unprocessed rows, MIN yields NULL; the query binds no parameters.
            return (DateTime?)DbZugriff.HoleSkalar(_SqlAeltesteDatum, null);
        }
    }
}
