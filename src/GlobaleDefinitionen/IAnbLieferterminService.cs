using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Setzt den Liefertermin der in der ANB ausgewaehlten Auftragspositionen.</summary>
    [ServiceContract]
    public interface IAnbLieferterminService
    {
        [OperationContract]
        FehlerObjekt AktualisiereLiefertermin(ServerParameter parameter, IList<AnbAusgewaehltePosition> ausgewaehltePositionen, DateTime liefertermin);
    }
}
