/*
 * WCF contract reading price positions either for one keyAgru and keyAaus or for several keyAgru
 * values with an abDatum.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Preise (EK arek mit VK arvk) der Groessen eines Artikels.</summary>
    [ServiceContract]
    public interface IPreisPositionService : IImplementation<PreisPosition>
    {
        /// <summary>
        /// The overloads need distinct WCF operation names, given through Name.
        /// </summary>
        [OperationContract(Name = "HoleArtikelpreiseFuerAusfuehrung")]
        ObservableCollection<PreisPosition> HoleArtikelpreiseFuer(ServerParameter parameter, int keyAgru, byte keyAaus);

        [OperationContract(Name = "HoleArtikelpreiseFuerArtikelAbDatum")]
        List<PreisPosition> HoleArtikelpreiseFuer(ServerParameter parameter, List<int> keyAgrus, DateTime abDatum);
    }
}
