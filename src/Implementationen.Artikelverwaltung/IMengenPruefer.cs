/*
 * Declares a check on an article given by keyAgru and keyAaus, with a settable
 * HatBestandsbuchungen flag and separately handed database access.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using System;

namespace Implementationen.Artikelverwaltung
{
    public interface IMengenPruefer
    {
        void Initialisiere(IDbZugriff dbZugriff);
        Boolean HatBestandsbuchungen { get; set; }

        void Pruefe(ServerParameter parameter, Int32 keyAgru,Byte keyAaus);
    }
}
