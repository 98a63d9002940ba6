/*
 * InitialisiereAusfuehrer receives an IDbZugriff, and Execute maps PreismodulArtikelHolenParameter
 * to a PreismodulArtikelErgebnis.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAusfuehrerPmaVorhandeneAktionArtikelHoler
    {
        void InitialisiereAusfuehrer(IDbZugriff dbZugriff);
        PreismodulArtikelErgebnis Execute(ServerParameter serverParameter, PreismodulArtikelHolenParameter parameter);
    }
}
