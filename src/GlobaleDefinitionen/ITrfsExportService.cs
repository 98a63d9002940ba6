using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Schreibt die ausgewaehlten Transfers als CSV in den Transferordner (Option 5002) und gibt den Dateinamen zurueck.</summary>
    [ServiceContract]
    public interface ITrfsExportService
    {
        [OperationContract]
        Ergebnis<string> ExportiereDatenFuer(ServerParameter serverParameter, TrfsAuswahlFilterParameter filterParameter);
    }
}
