/*
 * Adds to the aean mapper a list lookup by EAN and a yes/no check per article key and variant key.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAeanMapper : IDatenMapper<Aean>
    {
        IList<Aean> HoleAlleFuer(ServerParameter serverParameter, string ean);
        bool GibtEsBarcodesFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus);
    }
}
