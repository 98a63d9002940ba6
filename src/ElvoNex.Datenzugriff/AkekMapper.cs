/*
 * Reads purchase conditions (akek), either all of them under filter conditions or those linked to
 * given assignment keys through akez. The join yields one row per condition and assignment.
 * HoleFuerZuordnungen folds these rows into one Akek per condition, listing its assignment keys.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Einkaufskonditionen (akek), nach akek_lfdnr sortiert; mit den Zuordnungen (akez) einer Liste.</summary>
    public class AkekMapper : DatenMapper<Akek>, IAkekMapper
    {
        private const string _SqlHoleFuerZuordnungen = @"
SELECT akek.*, akez.akez_key_akez
  FROM dbo.akek akek WITH (NOLOCK)
  JOIN dbo.akez akez WITH (NOLOCK)
    ON akez.akez_mandant  = akek.akek_mandant
   AND akez.akez_key_akek = akek.akek_key_akek
 WHERE akek.akek_mandant = @Mandant
   AND akez.akez_key_akez = ANY(@KeyAkezListe)
 ORDER BY akek.akek_lfdnr, akek.akek_key_akek, akez.akez_key_akez";

        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.akek WITH (NOLOCK) WHERE 1 = 1 " + PlatzhalterWhere + " ORDER BY akek_lfdnr, akek_key_akek";
        }

        /// <summary>Je Kondition ein Element; KeyAkez haelt die Zuordnungen der Liste, zu denen sie gehoert.</summary>
        public List<Akek> HoleFuerZuordnungen(ServerParameter serverParameter, IList<int> keyAkezListe)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var ergebnis = new List<Akek>();
            // A null or empty list returns an empty result without a query; duplicate keys are
            // dropped before binding.
            if (keyAkezListe == null || !keyAkezListe.Any())
            {
                return ergebnis;
            }
            var parameter = _ErstelleParameterliste();
            parameter["@KeyAkezListe"] = keyAkezListe.Distinct().ToArray();
            DbZugriff.LiesDaten(_SqlHoleFuerZuordnungen, parameter, reader =>
            {
                while (reader.Read())
                {
                    var keyAkez = _ErmittleWert<int>(reader, "akez_key_akez");
                    var keyAkek = _ErmittleWert<int>(reader, "akek_key_akek");
                    // For example, rows (akek 5, akez 10), (5, 11) and (7, 10) give two elements:
                    // 5 with KeyAkez [10, 11] and 7 with [10]. The first row of a condition builds
                    // the object and copies akek_key_raba into RabattArtNr.
                    var akek = ergebnis.FirstOrDefault(x => x.akek_key_akek == keyAkek);
                    if (akek == null)
                    {
                        akek = ErzeugeUndAktualisiereDatenObjektAus(reader);
                        akek.RabattArtNr = akek.akek_key_raba;
                        ergebnis.Add(akek);
                    }
                    if (!akek.KeyAkez.Contains(keyAkez))
                    {
                        akek.KeyAkez.Add(keyAkez);
                    }
                }
            });
            return ergebnis;
        }
    }
}
