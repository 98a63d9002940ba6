/*
 * Sends one image of a manually created article to the web service's Bild endpoint for the
 * caller's tenant.
 */
using GlobaleDefinitionen;
using GlobaleDefinitionen.WebService;

namespace Implementationen.EDI
{
    public class WebBildProxy : WebServiceProxyBasis, IWebBildProxy
    {
        public void Speichere(ServerParameter serverParameter, ManuellerArtikelBild bild)
        {
            _Sende("Bild?mandant=" + serverParameter.Mandant, bild);
        }
    }
}
