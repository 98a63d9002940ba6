/*
 * Declares Protokolliere over a BpagParameter list and an int verteilung, returning FehlerObjekt.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
    public interface IVerteilungsaenderungProtokollierer
    {
        FehlerObjekt Protokolliere(ServerParameter parameter, IList<BpagParameter> parameterListe, int verteilung);
    }
}
