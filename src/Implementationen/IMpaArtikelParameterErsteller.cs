/*
 * Builds MpaPreismodulArtikelHolenParameter from an Mpak; keyAgru defaults to null, compiled into
 * each call site.
 */
using GlobaleDefinitionen;
using System;

namespace Implementationen
{
    public interface IMpaArtikelParameterErsteller
    {
        MpaPreismodulArtikelHolenParameter ErstelleParameterAus(Mpak aktion, Boolean iposNl, int? keyAgru = null);
    }
}
