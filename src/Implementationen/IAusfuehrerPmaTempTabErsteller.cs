using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Legt die Arbeitstabelle "##crsAgruListe_…" an; ihr Name steht in TempTabName des Ergebnisses.</summary>
    public interface IAusfuehrerPmaTempTabErsteller
    {
        /// <summary>
        /// Database access is handed in here, not through the Execute parameters.
        /// </summary>
        void InitialisiereAusfuehrer(IDbZugriff dbZugriff);
        PreismodulArtikelErgebnis Execute(ServerParameter serverParameter, PreismodulArtikelHolenParameter parameter);
    }
}
