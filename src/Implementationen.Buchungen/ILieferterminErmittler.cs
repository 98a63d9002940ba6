/*
 * Returns a DateTime for an article given by keyAgru and keyAaus; database access arrives through
 * InitialisiereLieferterminErmittler.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using System;

namespace Implementationen.Buchungen
{
    public interface ILieferterminErmittler
    {
        DateTime ErmittleNaechstenLiefertermin(ServerParameter parameter, Int32 keyAgru, Byte keyAaus);
        void InitialisiereLieferterminErmittler(IDbZugriff dbZugriff);
    }
}
