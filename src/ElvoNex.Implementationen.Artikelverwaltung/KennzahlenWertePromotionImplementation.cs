/*
 * Service that loads the promotion key figures for one agru key through the mapper held by
 * ImplementationenBasis. The parameterless constructor creates a KennzahlenWertePromotionMapper.
 * The other constructors pass an injected mapper, and optionally a session factory, to the base.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Nhibernate;
using GlobaleDefinitionen;
using Implementationen;
using NHibernate;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class KennzahlenWertePromotionImplementation :
        ImplementationenBasis<KennzahlenWertePromotion, IKennzahlenWertePromotionMapper>,
        IKennzahlenWertePromotionService
    {
        public KennzahlenWertePromotionImplementation()
            : base(new KennzahlenWertePromotionMapper())
        {
        }

        public KennzahlenWertePromotionImplementation(IKennzahlenWertePromotionMapper mapper)
            : base(mapper)
        {
        }

        public KennzahlenWertePromotionImplementation(IKennzahlenWertePromotionMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// Any exception from the mapper is logged with the user id, or with the literal text
        /// UserId when serverParameter is null, and then becomes an empty list. Callers therefore
        /// cannot tell a failure from an article group without promotions.
        /// </summary>
        public IList<KennzahlenWertePromotion> HoleKennzahlenPromotion(ServerParameter serverParameter, int keyAgru)
        {
            try
            {
                return Mapper.HoleKennzahlenPromotion(serverParameter, keyAgru);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter != null ? serverParameter.UserId : "UserId",
                    "IPOS");
                return new List<KennzahlenWertePromotion>();
            }
        }
    }
}
