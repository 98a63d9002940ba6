/*
 * Groups a PreismodulArtikel list by a Byte gruppierung code and returns a list.
 */
using GlobaleDefinitionen;
using System;
using System.Collections.Generic;

namespace Implementationen
{
    public interface IPreismodulArtikelGruppierer
    {
        IList<PreismodulArtikel> Gruppiere(IList<PreismodulArtikel> daten,Byte gruppierung);
    }
}
