using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    /// <summary>Schreibt neue Preise in die offenen Positionen eines Auftragsartikels (Stand-in der Prozedur zur Dispo-Aenderung).</summary>
    public interface IAusfuehrerDispoAenderung
    {
        /// <summary>
        /// Passes the database access that later Execute calls use.
        /// </summary>
        void InitialisiereAusfuehrer(IDbZugriff dbZugriff);
        /// <summary>
        /// Runs the change for the given server and booking parameters and reports the outcome.
        /// </summary>
        DispoAenderungErgebnis Execute(ServerParameter serverParameter, BuchungsparameterDispoAenderung buchungsparameter);
    }
}
