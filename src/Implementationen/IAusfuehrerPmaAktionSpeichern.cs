using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Passt die Preise einer abgeschlossenen Aktion an ihr neues Datum an (SWR_AktionsPreise_Aktualisieren_IPOS).</summary>
    public interface IAusfuehrerPmaAktionSpeichern
    {
        /// <summary>
        /// Single entry point: takes the request context and the save parameters.
        /// </summary>
        PmaAktionSpeichernErgebnis Execute(ServerParameter serverParameter, IPmaAktionSpeichernParameter parameter);
    }
}
