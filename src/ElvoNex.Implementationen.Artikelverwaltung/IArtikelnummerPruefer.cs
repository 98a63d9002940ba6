/*
 * Checker given a database access through Initialisiere that checks an Artikel through Pruefe,
 * returning a FehlerObjekt.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelnummerPruefer
    {
        void Initialisiere(IDbZugriff dbZugriff);

        FehlerObjekt Pruefe(ServerParameter parameter, Artikel artikel);
    }
}
