/*
 * Contract that hands a manual article's image to the webshop image service.
 */
namespace GlobaleDefinitionen.WebService
{
    /// <summary>Der Bild-Webservice des Webshops.</summary>
    public interface IWebBildProxy
    {
        void Speichere(ServerParameter serverParameter, ManuellerArtikelBild bild);
    }
}
