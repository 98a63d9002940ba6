/*
 * Reads abes stock rows per Mandant in one of two ways: all rows matching extra filter conditions,
 * or, through ErmittleBestandssummenFuer, the summed stock quantities of one article across all
 * its rows.
 */
using System.Data;
using GlobaleDefinitionen;
using Npgsql;

namespace ElvoNex.Datenzugriff
{
    /// <summary>abes: Schluessel Mandant, Filiale, Artikel, Ausfuehrung, Groesse (kein abes_key_abes).</summary>
    public class AbesMapper : DatenMapper<Abes>, IAbesMapper
    {
        public AbesMapper()
        {
        }

        public AbesMapper(IDbZugriff dbZugriff) : base(dbZugriff)
        {
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // Filter conditions are appended through PlatzhalterWhere after the fixed Mandant
            // condition.
            _SqlSelectAlle = "SELECT * FROM dbo.abes WHERE abes_mandant = @Mandant " + PlatzhalterWhere;
        }

        public Abes ErmittleBestandssummenFuer(ServerParameter serverParameter, int keyAgru)
        {
            // SUM without GROUP BY yields exactly one row, so element 0 holds the article's totals
            // over every branch, variant and size. With no matching rows, the sums are NULL.
            return _HoleAlleFuerFilter(serverParameter,
                Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "abes_key_agru", keyAgru), @"
SELECT SUM(abes_m_bestand) AS abes_m_bestand, SUM(abes_m_dispo) AS abes_m_dispo, SUM(abes_m_leihgabe) AS abes_m_leihgabe,
       SUM(abes_m_transfer) AS abes_m_transfer, SUM(abes_m_reserviert) AS abes_m_reserviert
  FROM dbo.abes WITH (NOLOCK)
 WHERE abes_mandant = @Mandant " + PlatzhalterWhere)[0];
        }

        protected override IDataParameter[] _ErstelleParameterListeFuerLoeschung(Abes element)
        {
            // These five values identify one row for deletion; the variant and size keys are bound
            // as short.
            return new IDataParameter[]
            {
                new NpgsqlParameter("@abes_mandant", element.abes_mandant),
                new NpgsqlParameter("@abes_key_fili", element.abes_key_fili),
                new NpgsqlParameter("@abes_key_agru", element.abes_key_agru),
                new NpgsqlParameter("@abes_key_aaus", (short)element.abes_key_aaus),
                new NpgsqlParameter("@abes_pos_ref", (short)element.abes_pos_ref)
            };
        }
    }
}
