/*
 * Sends and fetches JSON for derived proxies. Each call creates its own WebClient with UTF-8 and a
 * JSON content type and builds the address from the WebServiceUri app setting plus the resource.
 * It then either POSTs the serialized object or downloads the body and deserializes it into T. No
 * client outlives its call.
 */
using System;
using System.Configuration;
using System.Net;
using System.Text;
using ElvoNex.Tools;

namespace Implementationen.EDI
{
    /// <summary>
    /// Die Proxys des Webshop-Webservices: JSON per HTTP an die Adresse in App.config (WebServiceUri) plus Ressource;
    /// eine Antwort ausser 2xx wird zur Ausnahme.
    /// </summary>
    public abstract class WebServiceProxyBasis
    {
        private readonly IJsonSerialisierer _Json = new JsonSerialisierer();

        protected void _Sende(string ressource, object inhalt)
        {
            using (var client = _ErstelleClient())
            {
                client.UploadString(_Adresse(ressource), "POST", _Json.Serialisiere(inhalt));
            }
        }

        protected T _Hole<T>(string ressource)
        {
            using (var client = _ErstelleClient())
            {
                return _Json.DeSerialisiere<T>(client.DownloadString(_Adresse(ressource)));
            }
        }

        private static WebClient _ErstelleClient()
        {
            var client = new WebClient { Encoding = Encoding.UTF8 };
            client.Headers[HttpRequestHeader.ContentType] = "application/json";
            return client;
        }

        private static Uri _Adresse(string ressource)
        {
            // This follows Uri's relative rules: a base ending in a slash keeps its last segment
            // and the resource is appended, but without that slash the resource replaces the
            // base's last segment.
            return new Uri(new Uri(ConfigurationManager.AppSettings["WebServiceUri"]), ressource);
        }
    }
}
