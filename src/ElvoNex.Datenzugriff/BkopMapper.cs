using System;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Bestellkoepfe (bkop).</summary>
    public class BkopMapper : DatenMapper<Bkop>, IBkopMapper
    {
        private const string _SqlKeyLiefDerLetztenBestellung = @"
SELECT bkop.bkop_key_lief
  FROM dbo.bkop bkop WITH (NOLOCK)
 WHERE bkop.bkop_mandant = @Mandant
   AND EXISTS (SELECT 1
                 FROM dbo.bpag bpag WITH (NOLOCK)
                WHERE bpag.bpag_mandant  = bkop.bkop_mandant
                  AND bpag.bpag_bestnr   = bkop.bkop_bestnr
                  AND bpag.bpag_key_agru = @KeyAgru)
 ORDER BY bkop.bkop_bestnr DESC
 LIMIT 1";

        public int? HoleKeyLiefDerLetztenBestellungFuer(ServerParameter serverParameter, int keyAgru)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@KeyAgru"] = keyAgru;
            var wert = DbZugriff.HoleSkalar(_SqlKeyLiefDerLetztenBestellung, parameter);
            return wert == null ? (int?)null : Convert.ToInt32(wert);
        }
    }
}
