/*
 * Declares one import taking server parameters and returning a String.
 */
using System;
using GlobaleDefinitionen;

namespace Implementationen.Schaufenster
{
    public interface ISchaufensterArtikelImportierer
    {
        String Importiere(ServerParameter parameter);
    }
}
