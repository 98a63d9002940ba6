/*
 * Declares a contract whose database access arrives only through InitialisiereBucher, while
 * loading and booking of Artikeldaten take server parameters and report through FehlerObjekt.
 */
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
    public interface IAenderungsBucher
    {
        void InitialisiereBucher(IDbZugriff dbZugriff);

        FehlerObjekt LadeOriginalartikel(ServerParameter paramter, Artikeldaten artikel);
        FehlerObjekt Buche(ServerParameter parameter, Artikeldaten artikel);
        FehlerObjekt Buche(ServerParameter parameter, Artikeldaten artikel, AenderungsInfo info);
    }
}
