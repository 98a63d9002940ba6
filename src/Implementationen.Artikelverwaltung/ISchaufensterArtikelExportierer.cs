/*
 * Declares one export operation that takes a nullable last run time and returns a String.
 */
using GlobaleDefinitionen;
using System;

namespace Implementationen.Artikelverwaltung
{
    public interface ISchaufensterArtikelExportierer
    {
        String Exportiere(ServerParameter parameter, DateTime? letzteAusfuehrung);
    }
}
