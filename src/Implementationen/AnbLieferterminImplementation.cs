/*
 * Sets one delivery date on each selected position through the mapper supplied to
 * ImplementationenBasis. It returns whatever error state the mapper has collected.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AnbLieferterminImplementation : ImplementationenBasis<AnbAusgewaehltePosition, IAnbLieferterminMapper>, IAnbLieferterminService
    {
        public AnbLieferterminImplementation()
            : base(new AnbLieferterminMapper())
        {
        }

        public AnbLieferterminImplementation(IAnbLieferterminMapper mapper)
            : base(mapper)
        {
        }

        public AnbLieferterminImplementation(IAnbLieferterminMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// Under WCF this lets the operation run impersonating the caller when the client permits
        /// it.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt AktualisiereLiefertermin(ServerParameter parameter, IList<AnbAusgewaehltePosition> ausgewaehltePositionen, DateTime liefertermin)
        {
            // Null or empty input returns an error-free result without touching the mapper.
            if (ausgewaehltePositionen == null || ausgewaehltePositionen.Count.Equals(0))
            {
                return new FehlerObjekt();
            }
            // There is no per-position check: the loop continues past failures, and the mapper's
            // accumulated AktuelleFehlermeldungen is the result.
            foreach (var position in ausgewaehltePositionen)
            {
                Mapper.AktualisiereLiefertermin(parameter, position, liefertermin);
            }
            return Mapper.AktuelleFehlermeldungen;
        }
    }
}
