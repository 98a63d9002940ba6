/*
 * Sends the whole list of manually created articles in one request to the ManuelleArtikel
 * endpoint, with the tenant in the query string.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.WebService;

namespace Implementationen.EDI
{
    public class WebManuelleArtikelProxy : WebServiceProxyBasis, IWebManuelleArtikelProxy
    {
        public void SpeichereManuelleArtikel(ServerParameter serverParameter, IList<ManuellerArtikel> artikelliste)
        {
            _Sende("ManuelleArtikel?mandant=" + serverParameter.Mandant, artikelliste);
        }
    }
}
