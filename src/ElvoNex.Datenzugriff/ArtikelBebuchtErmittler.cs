/*
 * Answers with a single EXISTS query whether bkor holds any booking of the caller's client for an
 * article variant. A subclass can narrow the query with an extra SQL condition. The database
 * access is either passed in, set by a subclass, or created on first use and then kept.
 */
using System;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Ob es zu einer Ausfuehrung eines Artikels Bestandsbuchungen (bkor) gibt.</summary>
    public class ArtikelBebuchtErmittler : IArtikelBebuchtErmittler
    {
        /// <summary>
        /// Left null by the parameterless constructor until the first query fills it.
        /// </summary>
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
            return _GibtEsBuchungenFuer(serverParameter, keyAgru, keyAaus, string.Empty);
        }

        /// <summary>Ob es Buchungen der Ausfuehrung gibt, die auch die Bedingung (" AND …") erfuellen.</summary>
        protected bool _GibtEsBuchungenFuer(ServerParameter serverParameter, int keyAgru, short keyAaus, string bedingung)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
            // Storing the lazily created access lets later calls on the same instance reuse it.
            var dbZugriff = _DbZugriff ?? (_DbZugriff = DatenzugriffFabrik.ErzeugeDbZugriff());
            // bedingung is appended as raw SQL text right after the key conditions, so it must
            // begin with AND. An empty string leaves only the key check.
            var ergebnis = dbZugriff.HoleSkalar(@"
SELECT EXISTS (SELECT 1 FROM dbo.bkor WITH (NOLOCK)
                WHERE bkor_mandant = @Mandant AND bkor_key_agru = @KeyAgru AND bkor_key_aaus = @KeyAaus" + bedingung + ")",
                new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant }, { "@KeyAgru", keyAgru }, { "@KeyAaus", keyAaus } });
            // Any result other than a boolean true counts as "no bookings", including null and
            // DBNull.
            return ergebnis is bool vorhanden && vorhanden;
        }
    }
}
