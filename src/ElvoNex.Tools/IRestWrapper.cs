using GlobaleDefinitionen;

namespace ElvoNex.Tools
{
    /// <summary>REST-Aufrufe an einen Server (SmartESL Access Points): Basisadresse und Benutzer setzen, dann POST auf eine Ressource.</summary>
    public interface IRestWrapper
    {
        /// <summary>Die Antwort des letzten Aufrufs (der Name mit Unterstrich ist so, wie EpAufruferBasis ihn liest).</summary>
        RestAntwort _Response { get; }

        /// <summary>Der Inhalt der letzten Antwort.</summary>
        string Antwort { get; }

        void SetzeUrl(string url);
        void SetzeBenutzer(string benutzer, string passwort);
        void InitialisiereRestClient();
        void InitialisiereRestRequest();
        FehlerObjekt FuehrePostAus(string ressource);
    }
}
