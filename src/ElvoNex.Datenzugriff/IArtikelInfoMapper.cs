/*
 * Adds a lookup of ArtikelInfo records from EANs passed together in the single string aenliste.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IArtikelInfoMapper : IDatenMapper<ArtikelInfo>
    {
        IList<ArtikelInfo> ErmittleArtikelInfosAusEans(ServerParameter serverParameter, string aenliste);
    }
}
