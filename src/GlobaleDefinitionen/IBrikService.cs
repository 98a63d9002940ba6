using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die importierten Standardbridge-Dateien (brik).</summary>
    [ServiceContract]
    public interface IBrikService : IImplementation<Brik>
    {
        /// <summary>Der Eintrag der Datei dieses Namens, sonst null.</summary>
        [OperationContract]
        Brik ErmittleImportierteDatei(ServerParameter serverParameter, string dateiname);

        /// <summary>Der Eintrag der zuletzt hochgeladenen Datei, sonst null.</summary>
        [OperationContract]
        Brik ErmittleLetzteImportierteDatei(ServerParameter serverParameter);
    }
}
