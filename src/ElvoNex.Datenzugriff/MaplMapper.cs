/*
 * Reads marketplaces in two forms. The generic filter path returns the active marketplaces for a
 * list of articles, and a hand-written data reader returns all marketplaces with an active flag
 * for one article execution. Kontext and spaltenDefinition are kept in fields so the
 * _ErstelleParameterliste override can add them as @Kontext and @SpaltenDefinition;
 * HoleAlleMaplAktivUndNichtAktiv builds the same list and then adds its own keys.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Marktplaetze (mapl). Die aktiven Marktplaetze der Artikel sind die Zeilen in ampl der Artikel fuer die Marktplaetze,
    /// die in der Spalteneinstellung (aein) des Kontexts mit dieser Spaltendefinition als Spalte mapl_{key} stehen.
    /// </summary>
    public class MaplMapper : DatenMapper<Mapl>, IMaplMapper
    {
        /// <summary>
        /// A marketplace counts only if a settings row of the context and column definition has the
        /// key 'mapl_' plus the marketplace key, for example 'mapl_3' for marketplace 3. DISTINCT
        /// removes rows duplicated by the joins, and every row is flagged active.
        /// </summary>
        private const string _SqlAktiveMarktplaetze = @"
SELECT DISTINCT mapl.*, ampl_key_agru, TRUE AS mapl_aktiv
  FROM dbo.mapl WITH (NOLOCK)
  JOIN dbo.aein WITH (NOLOCK)
    ON aein_kontext  = @Kontext
   AND aein_spalten  = @SpaltenDefinition
   AND aein_key_aein = 'mapl_' || mapl_key_mapl
  JOIN dbo.ampl WITH (NOLOCK)
    ON ampl_key_mapl = mapl_key_mapl
 WHERE ampl_mandant = @Mandant " + PlatzhalterWhere;

        private const string _SqlAlleMarktplaetzeDerAusfuehrung = @"
SELECT mapl_key_mapl, mapl_bezeichnung, mapl_default_aktiv, @KeyAgru AS ampl_key_agru,
       EXISTS (SELECT 1 FROM dbo.ampl WITH (NOLOCK)
                WHERE ampl_mandant = @Mandant AND ampl_key_agru = @KeyAgru AND ampl_key_aaus = @KeyAaus AND ampl_key_mapl = mapl_key_mapl) AS mapl_aktiv
  FROM dbo.mapl WITH (NOLOCK)
 ORDER BY mapl_key_mapl";

        private string _Kontext;
        private string _SpaltenDefinition;

        public IList<Mapl> HoleAktiveMarktplaetzeFuerDieArtikel(ServerParameter parameter, string kontext, string spaltenDefinition, IList<int> keyAgruListe)
        {
            // With no keys it returns an empty list without a query and leaves the stored context
            // unchanged.
            if (keyAgruListe == null || keyAgruListe.Count == 0)
            {
                return new List<Mapl>();
            }
            _Kontext = kontext;
            _SpaltenDefinition = spaltenDefinition;
            return _HoleAlleFuerFilter(parameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.SelectIn, "ampl_key_agru", keyAgruListe.Distinct().ToList())
            }, _SqlAktiveMarktplaetze).ToList();
        }

        public IList<Mapl> HoleAlleMaplAktivUndNichtAktiv(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            _PruefeServerParameter(parameter);
            _ServerParameter = parameter;
            var werte = _ErstelleParameterliste();
            werte["@KeyAgru"] = keyAgru;
            werte["@KeyAaus"] = (short)keyAaus;
            var liste = new List<Mapl>();
            DbZugriff.LiesDaten(_SqlAlleMarktplaetzeDerAusfuehrung, werte, reader =>
            {
                while (reader.Read())
                {
                    // mapl_aktiv is true when an ampl row links this execution to the marketplace;
                    // ampl_key_agru is taken from the argument, and a NULL name stays null.
                    liste.Add(new Mapl
                    {
                        mapl_key_mapl = reader.GetInt32(reader.GetOrdinal("mapl_key_mapl")),
                        mapl_bezeichnung = reader.IsDBNull(reader.GetOrdinal("mapl_bezeichnung")) ? null : reader.GetString(reader.GetOrdinal("mapl_bezeichnung")),
                        mapl_default_aktiv = reader.GetBoolean(reader.GetOrdinal("mapl_default_aktiv")),
                        mapl_aktiv = reader.GetBoolean(reader.GetOrdinal("mapl_aktiv")),
                        ampl_key_agru = keyAgru
                    });
                }
            });
            return liste;
        }

        protected override Dictionary<string, object> _ErstelleParameterliste()
        {
            var parameter = base._ErstelleParameterliste();
            // Null values are sent as empty strings.
            parameter["@Kontext"] = _Kontext ?? string.Empty;
            parameter["@SpaltenDefinition"] = _SpaltenDefinition ?? string.Empty;
            return parameter;
        }
    }
}
