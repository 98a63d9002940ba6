/*
 * Gives service access to Imexpr data by passing each call to the base-class mapper. Both
 * operations allow WCF impersonation, so they may run under the caller's identity when the client
 * grants it. The parameterless constructor creates an ImexprMapper; the others inject a mapper and
 * a session factory.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Abbildungen.Auswertung;

namespace Implementationen
{
    public class ImexprImplementation : ImplementationenBasis<Imexpr, IImexprMapper>, IImexprService,
        IImplementation<Imexpr>
    {
        public ImexprImplementation() : base(new ImexprMapper())
        {
        }

        public ImexprImplementation(IImexprMapper mapper) : base(mapper)
        {
        }

        public ImexprImplementation(IImexprMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<Imexpr> HoleAnzahl(ServerParameter serverparameter)
        {
            return Mapper.HoleAnzahl(serverparameter);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public DateTime? HoleAeltesteDatum(ServerParameter serverparameter)
        {
            return Mapper.HoleAeltesteDatum(serverparameter);
        }
    }
}
