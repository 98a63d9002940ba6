namespace GlobaleDefinitionen
{
    /// <summary>Die geplanten Tasks, die eine Fabrik (Erzeuge&lt;ITaskAusfuehrer&gt;(task)) in ihren ITaskAusfuehrer uebersetzt; 0 ist keiner.</summary>
    public enum Tasks
    {
        ARTMAN_EXPORT_MANUELLER_ARTIKEL = 1,
        ARTMAN_EP_BEARBEITEN = 2,
        ARTMAN_SCHAUFENSTER_IMPORT = 3,
        ARTMAN_SCHAUFENSTER_EXPORT = 4,
        ARTMAN_ELVONEX_SCHAUFENSTER_EXPORT = 5
    }
}
