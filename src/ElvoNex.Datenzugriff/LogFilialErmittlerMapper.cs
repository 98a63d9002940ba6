/*
 * Reads the branches of the caller's client that are not deleted and have a key above 0, sorted by
 * branch number; HoleFilialen passes an empty filter list, so no further condition is added.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die nicht geloeschten Filialen des Mandanten fuer die Auswahl auf den Handhelds.</summary>
    public class LogFilialErmittlerMapper : DatenMapper<LogFiliale>, ILogFilialErmittlerMapper
    {
        private const string _SqlFilialen = @"
SELECT fili_key_fili AS KeyFili,
       fili_fili     AS Filiale,
       fili_kurz     AS Kurzbezeichnung
  FROM dbo.fili WITH (NOLOCK)
 WHERE fili_mandant = @Mandant
   AND fili_key_fili > 0
   AND fili_deldat IS NULL " + PlatzhalterWhere + @"
 ORDER BY fili_fili";

        public IList<LogFiliale> HoleFilialen(ServerParameter serverParameter)
        {
            return _HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>(), _SqlFilialen);
        }
    }
}
