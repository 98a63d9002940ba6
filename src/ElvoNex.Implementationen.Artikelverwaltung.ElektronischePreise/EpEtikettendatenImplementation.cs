/*
 * Exposes three service queries for electronic-price label data, each forwarded to the mapper held
 * by the base class. Every operation wraps the mapper call the same way. Any exception is logged
 * with the caller's user id (empty when no server parameters came in) and then rethrown unchanged.
 * The constructors allow the mapper and the database session factory to be injected; the
 * parameterless one creates an EpEtikettendatenMapper.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using Implementationen;
using LogSchreiber = ElvoNex.LogSchreiber;

namespace ElvoNex.Implementationen.Artikelverwaltung.ElektronischePreise
{
    public class EpEtikettendatenImplementation : ImplementationenBasis<EpEtikettendaten, IEpEtikettendatenMapper>, IEpEtikettendatenService
    {
        public EpEtikettendatenImplementation() : this(new EpEtikettendatenMapper()) { }
        public EpEtikettendatenImplementation(IEpEtikettendatenMapper mapper) : base(mapper) { }
        public EpEtikettendatenImplementation(IEpEtikettendatenMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory) { }

        /// <summary>
        /// Impersonation is Allowed, so the operation may run under the caller's identity when the
        /// service configuration enables it.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<EpEtikettendaten> HoleEtikettendatenFuer(ServerParameter serverParameter, int keyFili)
        {
            try
            {
                // Returns the label data selected by the branch key keyFili.
                return Mapper.HoleEtikettendatenFuer(serverParameter, keyFili);
            }
            catch (Exception e)
            {
                // The null check keeps the logging step from throwing an exception of its own and
                // hiding the original one.
                LogSchreiber.SchreibeException(e, serverParameter == null ? string.Empty : serverParameter.UserId);
                // A bare throw rethrows the caught exception with its original stack trace, so
                // callers still see the mapper's failure.
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<EpEtikettendaten> HoleEtikettendatenFuerArtikel(ServerParameter serverParameter, int keyAgru)
        {
            try
            {
                // Returns the label data selected by keyAgru; errors are handled as in the branch
                // query.
                return Mapper.HoleEtikettendatenFuerArtikel(serverParameter, keyAgru);
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, serverParameter == null ? string.Empty : serverParameter.UserId);
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<EpEtikettendaten> HoleEtikettendatenFuerEanUndFiliale(ServerParameter serverParameter, string ean, int keyFili)
        {
            try
            {
                // Returns the label data matching both the EAN and the branch key.
                return Mapper.HoleEtikettendatenFuerEanUndFiliale(serverParameter, ean, keyFili);
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, serverParameter == null ? string.Empty : serverParameter.UserId);
                throw;
            }
        }

    }
}
