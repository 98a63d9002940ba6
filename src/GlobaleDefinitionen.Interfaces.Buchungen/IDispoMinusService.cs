using System.Collections.Generic;
using System.ServiceModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Storniert abgeglichene Dispo-minus-Positionen in bpag (Menge herab) und senkt abes_m_dispo.</summary>
    [ServiceContract]
    public interface IDispoMinusService
    {
        [OperationContract]
        FehlerObjekt Buche(IList<BuchungDispoMinus> buchungen);

        /// <summary>
        /// Has no OperationContract, so it is only callable in-process, within the caller's
        /// IDbZugriff.
        /// </summary>
        FehlerObjekt Buche(IList<BuchungDispoMinus> buchungen, IDbZugriff dbZugriff);
    }
}
