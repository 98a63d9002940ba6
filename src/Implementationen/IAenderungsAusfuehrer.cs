/*
 * Contract for applying a list of Aenderung objects to one keyAgru/keyAaus pair. Initialisiere
 * takes the database access an implementation works with, and Aendere reports problems as a
 * FehlerObjekt.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAenderungsAusfuehrer
    {
        void Initialisiere(IDbZugriff dbZugriff);

        FehlerObjekt Aendere(ServerParameter serverParameter, int keyAgru, byte keyAaus, IList<Aenderung> aenderungen, AenderungsInfo info);
    }
}
