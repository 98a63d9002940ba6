using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Rabattpositionen (prap) einer Rabattverteilung.</summary>
    [ServiceContract]
    public interface IRabattPositionsService : IImplementation<Prap>
    {
        /// <summary>Legt die Rabatte unter einem neuen Schluessel an und gibt ihn zurueck.</summary>
        [OperationContract]
        int? SpeichereRabatte(ServerParameter parameter, IList<Prap> rabatte);
    }
}
