using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Gespeicherte Einstellungen (makro) je Mandant, Formular und Bezeichnung als Text.</summary>
    [ServiceContract]
    public interface IMakroService
    {
        /// <summary>Der Wert des Eintrags; leer, wenn es ihn nicht gibt.</summary>
        [OperationContract]
        string LadeMakroEintrag(ServerParameter serverParameter, string formular, string bezeichnung);

        /// <summary>Schreibt den Wert in den Eintrag; gibt es ihn nicht, wird er angelegt.</summary>
        [OperationContract]
        void AktualisiereMakroEintrag(ServerParameter serverParameter, string formular, string bezeichnung, string wert);
    }
}
