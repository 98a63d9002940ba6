/*
 * Flags every not-yet-flagged article of a tenant as a Schaufenster article when one of its EANs
 * appears in the sarz table, using a single UPDATE in its own transaction.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Edi.Interfaces;
using GlobaleDefinitionen;

namespace Implementationen.EDI
{
    /// <summary>Setzt agru_schaufensterartikel bei den Artikeln des Mandanten, deren EAN (aean) ein Schaufensterartikel (sarz) hat.</summary>
    public class SarzZuordnungsService : ISarzZuordnungsService
    {
        /// <summary>
        /// Articles already flagged are skipped, so repeated runs change nothing further. The
        /// subquery joins EANs to sarz on tenant and EAN-13, and an article with several matching
        /// EANs is still updated only once.
        /// </summary>
        private const string _Sql = "UPDATE dbo.agru SET agru_schaufensterartikel = true WHERE agru_mandant = @Mandant AND NOT agru_schaufensterartikel"
            + " AND agru_key_agru IN (SELECT aean_key_agru FROM dbo.aean JOIN dbo.sarz ON sarz_mandant = aean_mandant AND sarz_ean = aean_ean13"
            + " WHERE aean_mandant = @Mandant)";

        private readonly IDbSessionFactory _SessionFactory;

        public SarzZuordnungsService() : this(new DbSessionFactory())
        {
        }

        public SarzZuordnungsService(IDbSessionFactory sessionFactory)
        {
            _SessionFactory = sessionFactory;
        }

        public FehlerObjekt OrdneZu(ServerParameter serverParameter)
        {
            // The method catches nothing itself; when the update succeeds, an empty error object
            // is returned.
            return _SessionFactory.CreateSession().FuehreInTransaktionAus(dbZugriff =>
            {
                dbZugriff.FuehreBefehlAus(_Sql, new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant } });
                return new FehlerObjekt();
            });
        }
    }
}
