/*
 * Declares one update for a given DateTime datum, reporting through FehlerObjekt.
 */
using GlobaleDefinitionen;
using System;

namespace Implementationen.Schaufenster
{
    public interface ISchaufensterArtikelAktualisierer
    {
        FehlerObjekt Aktualisiere(ServerParameter parameter, DateTime datum);
    }
}
