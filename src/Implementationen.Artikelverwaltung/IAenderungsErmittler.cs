/*
 * Declares a contract that receives database access through Initialisiere and derives a list of
 * Aenderung for an Artikeldaten.
 */
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen.Artikelverwaltung
{
    public interface IAenderungsErmittler
    {
        void Initialisiere(IDbZugriff dbZugriff);


        FehlerObjekt LadeOriginalartikel(ServerParameter paramter, Artikeldaten artikel);
        /// <summary>
        /// Unlike the overload above, takes a keyAgru and keyAaus pair and returns Artikeldaten
        /// rather than a FehlerObjekt.
        /// </summary>
        Artikeldaten LadeOriginalartikel(ServerParameter paramter, int keyAgru, byte keyAaus);

        IList<Aenderung> Ermittle(ServerParameter paramter, Artikeldaten artikel);
    }
}
