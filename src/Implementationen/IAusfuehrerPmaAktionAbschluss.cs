using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Schliesst eine Aktion ab: ihre Preise gelten, auf Wunsch mit Etiketten-Druckjob (SWR_AktionsPreise_IPOS).</summary>
    public interface IAusfuehrerPmaAktionAbschluss
    {
        /// <summary>
        /// Single entry point: takes the request context and the close parameters.
        /// </summary>
        PmaAktionAbschlussErgebnis Execute(ServerParameter serverParameter, IPmaAktionAbschlussParameter parameter);
    }
}
