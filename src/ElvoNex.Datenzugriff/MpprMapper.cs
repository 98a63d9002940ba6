using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class MpprMapper : DatenMapper<Mppr>, IMpprMapper
    {
        private const string _SqlGueltigePreise = @"
SELECT *
  FROM dbo.mppr WITH (NOLOCK)
 WHERE mppr_mandant = @Mandant
   AND mppr_von <= CURRENT_DATE
   AND (mppr_bis IS NULL OR mppr_bis >= CURRENT_DATE) " + PlatzhalterWhere + @"
 ORDER BY mppr_key_mapl, mppr_von DESC";

        /// <summary>Die heute gueltigen Preise der Ausfuehrung, je Marktplatz der zuletzt begonnene zuerst.</summary>
        public IList<Mppr> HoleGueltigePreiseFuerAlleMarktplaetze(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            return _HoleAlleFuerFilter(serverParameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "mppr_key_agru", keyAgru),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "mppr_key_aaus", keyAaus)
            }, _SqlGueltigePreise);
        }
    }
}
