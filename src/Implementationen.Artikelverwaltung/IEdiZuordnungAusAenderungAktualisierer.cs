/*
 * Contract for bringing an article's EDI rows in line with its changes; Initialisiere optionally
 * supplies the database access that Aktualisiere then uses.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
    public interface IEdiZuordnungAusAenderungAktualisierer
    {
        void Initialisiere(IDbZugriff dbZugriff);

        void Aktualisiere(ServerParameter parameter, Artikeldaten artikel, IList<Aenderung> aenderungen);
    }
}
