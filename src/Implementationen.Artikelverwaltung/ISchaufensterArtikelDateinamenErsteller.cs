/*
 * Declares one method that builds a file name string from a transfer path and a mansIlNummer.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using System;

namespace Implementationen.Artikelverwaltung
{
    public interface ISchaufensterArtikelDateinamenErsteller
    {
        String ErstelleDateinamenAus(String transferpfad, String mansIlNummer);
    }
}
