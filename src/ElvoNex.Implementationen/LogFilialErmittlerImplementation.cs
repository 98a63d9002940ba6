/*
 * Provides a service that returns the list of log branches by delegating straight to the mapper
 * from the base class. The parameterless constructor gets the mapper from
 * DatenMapperFabrik.Erzeuge. The other constructors allow a mapper and a session factory to be
 * injected. Unlike the label service, this one does not catch or log exceptions itself.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen
{
    /// <summary>
    /// IncludeExceptionDetailInFaults sends exception details to WCF clients inside the fault
    /// messages.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class LogFilialErmittlerImplementation : ImplementationenBasis<LogFiliale, ILogFilialErmittlerMapper>, ILogFilialErmittlerService
    {
        public LogFilialErmittlerImplementation() : this(DatenMapperFabrik.Erzeuge<ILogFilialErmittlerMapper>())
        {
        }

        public LogFilialErmittlerImplementation(ILogFilialErmittlerMapper mapper) : base(mapper)
        {
        }

        public LogFilialErmittlerImplementation(ILogFilialErmittlerMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<LogFiliale> HoleFilialen(ServerParameter serverParameter)
        {
            // Any mapper exception reaches the caller directly, with no logging here.
            return Mapper.HoleFilialen(serverParameter);
        }
    }
}
