using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen.Einstellungenverwaltung
{
    /// <summary>
    /// Served over WCF. Arguments and results are serialized, so IList parameters arrive as new
    /// lists, not as the caller's instances.
    /// </summary>
    [ServiceContract]
    public interface IAeinService : IImplementation<Aein>
    {
        /// <summary>Die Felder aus kennzahlenFelder, die im Kontext "Kennzahlen" sichtbar eingestellt sind, nach aein_reihenfolge.</summary>
        [OperationContract]
        IList<string> ErmittleSichtbareKennzahlenFelder(ServerParameter serverParameter, IList<string> kennzahlenFelder);

        /// <summary>Die sichtbaren Spalteneinstellungen der Merkmalsbearbeitung, nach aein_reihenfolge.</summary>
        [OperationContract]
        IList<Aein> HoleMerkmaleFuer(ServerParameter serverParameter, string spaltenDefinition);
    }
}
