/*
 * Builds PreismodulArtikelHolenParameter from a Pmak and an iposNl flag in four named ways.
 */
using GlobaleDefinitionen;
using System;

namespace Implementationen
{
    public interface IPmaArtikelParameterErsteller
    {
        PreismodulArtikelHolenParameter ErstelleParameterAus(Pmak aktion, Boolean iposNl);
        /// <summary>
        /// int here and Int32 below are one type, so these two overloads differ only by name.
        /// </summary>
        PreismodulArtikelHolenParameter ErstelleParameterAusKeyAgruOhneKeyPmak(Pmak aktion, int keyAgru, Boolean iposNl);
        PreismodulArtikelHolenParameter ErstelleParameterAusPmakUndKeyAgru(Pmak aktion, Int32 keyAgru, Boolean iposNl);
        PreismodulArtikelHolenParameter ErstelleParameterFuerDeaktivierteArtikel(Pmak aktion, Boolean iposNl);
    }
}
