/*
 * Requests an address over HTTP, keeps the response body in Antwort and returns the status code,
 * including for error responses.
 */
using System.IO;
using System.Net;

namespace Implementationen.Basisoperationen
{
    /// <summary>Ruft eine Adresse per HTTP GET auf und merkt sich den Text der Antwort.</summary>
    public class UriAufrufer : IUriAufrufer
    {
        public string Antwort { get; private set; }

        public HttpStatusCode RufeAuf(string uri)
        {
            HttpWebResponse antwort;
            try
            {
                antwort = (HttpWebResponse)WebRequest.Create(uri).GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse fehlerAntwort)
            {
                // An error status such as 404 raises a WebException, and its response is used
                // instead, so the caller gets the status and the error body; failures without an
                // HTTP response still throw.
                antwort = fehlerAntwort;
            }
            using (antwort)
            using (var leser = new StreamReader(antwort.GetResponseStream()))
            {
                Antwort = leser.ReadToEnd();
                return antwort.StatusCode;
            }
        }
    }
}
