/*
 * Reads the client's awal rows ordered by receipt number and position. It also supplies the key
 * parameters used to delete one row.
 */
using System.Data;
using GlobaleDefinitionen;
using Npgsql;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Auswahlen der Kassen (awal) des Mandanten.</summary>
    public class AwalMapper : DatenMapper<Awal>, IAwalMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            // Sorting is only by receipt number and position, so rows of different branches or
            // tills that share a receipt number are interleaved.
            _SqlSelectAlle = "SELECT * FROM dbo.awal WHERE awal_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY awal_bonnr, awal_bonpos";
        }

        /// <summary>Der Schluessel einer Auswahlzeile: Mandant, Filiale, Kasse, Kassenstart, Bon und Bonposition.</summary>
        protected override IDataParameter[] _ErstelleParameterListeFuerLoeschung(Awal element)
        {
            // The till is sent as short; the other key values are passed with their Awal types.
            return new IDataParameter[]
            {
                new NpgsqlParameter("@awal_mandant", element.awal_mandant), new NpgsqlParameter("@awal_key_fili", element.awal_key_fili),
                new NpgsqlParameter("@awal_kasse", (short)element.awal_kasse), new NpgsqlParameter("@awal_key_kast", element.awal_key_kast),
                new NpgsqlParameter("@awal_bonnr", element.awal_bonnr), new NpgsqlParameter("@awal_bonpos", element.awal_bonpos)
            };
        }
    }
}
