using System.Collections.Generic;
using System.ServiceModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Schreibt Dispo-plus-Buchungen in die Auftraege (bpar, bpag) und erhoeht abes_m_dispo.</summary>
    [ServiceContract]
    public interface IDispoPlusService
    {
        /// <summary>In einer eigenen Transaktion.</summary>
        [OperationContract]
        FehlerObjekt Buche(IList<BuchungDispoPlus> buchungen);

        /// <summary>In der Transaktion des Aufrufers.</summary>
        FehlerObjekt Buche(IList<BuchungDispoPlus> buchungen, IDbZugriff dbZugriff);
    }
}
