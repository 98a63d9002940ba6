/*
 * Contract for EAN queries on top of the inherited IImplementation<Aean> operations.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die EANs der Groessen (aean).</summary>
    [ServiceContract]
    public interface IAeanService : IImplementation<Aean>
    {
        /// <summary>
        /// Returns a list, so one EAN can yield several records.
        /// </summary>
        [OperationContract]
        IList<Aean> HoleAlleFuer(ServerParameter serverParameter, string ean);

        /// <summary>
        /// Answers only whether any exist.
        /// </summary>
        [OperationContract]
        bool GibtEsBarcodesFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus);
    }
}
