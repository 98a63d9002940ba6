/*
 * Declares one void method taking server parameters and a mansIlnummer; nothing is returned to the
 * caller.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using System;

namespace Implementationen.Artikelverwaltung
{
    public interface ISchaufensterExportUriAufrufer
    {
        void InformiereSchaufenster(ServerParameter serverParameter, String mansIlnummer);
    }
}
