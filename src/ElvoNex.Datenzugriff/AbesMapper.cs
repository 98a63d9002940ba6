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
            _SqlSelectAlle = "SELECT * FROM dbo.abes WHERE abes_mandant = @Mandant " + PlatzhalterWhere;
        }

        protected override IDataParameter[] _ErstelleParameterListeFuerLoeschung(Abes element)
        {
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
