/*
 * Reads two delivery-date figures for an article variant from the order positions, with both
 * limited to dates from today onward.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Bestellpositionen (bpar). Kennzahlen: der frueheste Liefertermin ab heute (naechster Liefertermin) und der frueheste
    /// unter den Positionen, die auf Filialen verteilt werden (bpar_fs_anzahl &gt; 0: naechste Verteilung).
    /// </summary>
    public class BparMapper : DatenMapper<Bpar>, IBparMapper
    {
        /// <summary>
        /// The CASE yields null for positions with bpar_fs_anzahl 0, and MIN ignores nulls, so only
        /// distributed positions count toward naechsteverteilung.
        /// </summary>
        private const string _SqlKennzahlen = @"
SELECT MIN(bpar_liefzeit) AS naechsterliefertermin,
       MIN(CASE WHEN bpar_fs_anzahl > 0 THEN bpar_liefzeit END) AS naechsteverteilung
  FROM dbo.bpar WITH (NOLOCK)
 WHERE bpar_mandant = @Mandant
   AND bpar_key_agru = @KeyAgru
   AND bpar_key_aaus = @KeyAaus
   AND bpar_liefzeit >= @Heute";

        public KennzahlenWerteBpar HoleKennzahlenWerte(ServerParameter serverParameter, int keyAgru, short keyAaus)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@KeyAgru"] = keyAgru;
            parameter["@KeyAaus"] = keyAaus;
            // Only the date part is kept, so positions due later today still count.
            parameter["@Heute"] = DatumsBereitsteller.Jetzt().Date;
            var werte = new KennzahlenWerteBpar();
            DbZugriff.LiesDaten(_SqlKennzahlen, parameter, reader =>
            {
                // An aggregate without GROUP BY returns one row. If nothing matches, both fields
                // are null, and an unread result leaves them at their defaults.
                if (reader.Read())
                {
                    werte.NaechsterLiefertermin = _ErmittleWert<System.DateTime?>(reader, "naechsterliefertermin");
                    werte.NaechsteVerteilung = _ErmittleWert<System.DateTime?>(reader, "naechsteverteilung");
                }
            });
            return werte;
        }
    }
}
