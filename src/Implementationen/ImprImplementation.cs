/*
 * Stores report entries through the base-class mapper. Exceptions are turned into a returned
 * FehlerObjekt instead of being thrown. The parameterless constructor creates an ImprMapper; the
 * others inject a mapper and a session factory.
 */
using System;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ImprImplementation : ImplementationenBasis<Impr, IImprMapper>, IImprService, IImplementation<Impr>
    {
        public ImprImplementation() : base(new ImprMapper())
        {
        }

        public ImprImplementation(IImprMapper mapper) : base(mapper)
        {
        }

        public ImprImplementation(IImprMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        public FehlerObjekt SpeicherMeldung(ServerParameter serverParameter, int keyFili, byte kasse, byte type, string status, string keyTable, string tabelle, string text, int eximpNr, DateTime datum, byte bearbeitet, string xml)
        {
            // This is returned empty when the save succeeds, so callers check its contents rather
            // than catching exceptions.
            var fo = new FehlerObjekt();
            try
            {
                Mapper.SpeicherMeldung(serverParameter, keyFili, kasse, type, status, keyTable, tabelle, text, eximpNr, datum, bearbeitet, xml);
            }
            catch (Exception ex)
            {
                // The full exception is logged under the source "IPOS". Only its message goes into
                // the returned FehlerObjekt, with null as the second argument.
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                fo.Add(ex.Message, null);
            }
            return fo;
        }
    }
}
