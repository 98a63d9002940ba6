/*
 * Service that loads period key figures for one agru key between two dates. It has one query for
 * days or weeks and one for months, and both pass their arguments straight to the mapper. The
 * parameterless constructor creates a KennzahlenWerteZeitraumMapper, and the others hand an
 * injected mapper, and optionally a session factory, to ImplementationenBasis.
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
    public class KennzahlenWerteZeitraumImplementation :
        ImplementationenBasis<KennzahlenWerteZeitraum, IKennzahlenWerteZeitraumMapper>,
        IKennzahlenWerteZeitraumService
    {
        public KennzahlenWerteZeitraumImplementation()
            : base(new KennzahlenWerteZeitraumMapper())
        {
        }

        public KennzahlenWerteZeitraumImplementation(IKennzahlenWerteZeitraumMapper mapper)
            : base(mapper)
        {
        }

        public KennzahlenWerteZeitraumImplementation(IKennzahlenWerteZeitraumMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// Unlike the promotion service, this service catches no exceptions here, so mapper errors
        /// reach the caller.
        /// </summary>
        public IList<KennzahlenWerteZeitraum> HoleKennzahlenFuerTageOderWochen(
            ServerParameter parameter, int keyAgru, DateTime vonDatum, DateTime bisDatum)
        {
            return Mapper.HoleKennzahlWerteFuerTageOderWochen(parameter, keyAgru, vonDatum, bisDatum);
        }

        public IList<KennzahlenWerteZeitraum> HoleKennzahlenFuerMonate(ServerParameter parameter, int keyAgru, DateTime vonDatum,
            DateTime bisDatum)
        {
            return Mapper.HoleKennzahlWerteFuerMonate(parameter, keyAgru, vonDatum, bisDatum);
        }
    }
}
