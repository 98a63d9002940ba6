using System;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Ob es zu einer Ausfuehrung eines Artikels Bestandsbuchungen (bkor) gibt.</summary>
    public class ArtikelBebuchtErmittler : IArtikelBebuchtErmittler
    {
        protected IDbZugriff _DbZugriff;

        public ArtikelBebuchtErmittler()
        {
        }

        public ArtikelBebuchtErmittler(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public bool GibtEsBuchungenFuer(ServerParameter serverParameter, int keyAgru, short keyAaus)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
            var dbZugriff = _DbZugriff ?? (_DbZugriff = DatenzugriffFabrik.ErzeugeDbZugriff());
            var ergebnis = dbZugriff.HoleSkalar(@"
SELECT EXISTS (SELECT 1 FROM dbo.bkor WITH (NOLOCK)
                WHERE bkor_mandant = @Mandant AND bkor_key_agru = @KeyAgru AND bkor_key_aaus = @KeyAaus)",
                new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant }, { "@KeyAgru", keyAgru }, { "@KeyAaus", keyAaus } });
            return ergebnis is bool vorhanden && vorhanden;
        }
    }
}
