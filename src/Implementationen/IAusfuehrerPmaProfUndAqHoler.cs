/*
 * Joins both Pma article-fetching executor contracts and adds an Execute overload with an
 * istNeuerArtikel flag.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAusfuehrerPmaProfUndAqHoler : IAusfuehrerPmaArtikelHoler, IAusfuehrerPmaVorhandeneAktionArtikelHoler
    {
        PreismodulArtikelErgebnis Execute(ServerParameter serverParameter, PreismodulArtikelHolenParameter parameter, bool istNeuerArtikel);
    }
}
