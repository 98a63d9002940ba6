/*
 * Sends body-less POST requests through HttpWebRequest to a base address joined with a resource
 * name, with a Basic Authorization header when a user is known. Callers set URL and user, then
 * InitialisiereRestClient turns the URL into a cached base address; FuehrePostAus also builds it
 * on first use. Because the base is cached, a later SetzeUrl has no effect until
 * InitialisiereRestClient runs again. Each call replaces _Response, which Antwort reads, and a
 * WebException becomes a FehlerObjekt rather than a thrown exception.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using GlobaleDefinitionen;

namespace ElvoNex.Tools
{
    /// <summary>
    /// REST mit HttpWebRequest: POST ohne Inhalt auf Basisadresse + Ressource, Basic-Anmeldung mit Benutzer und Passwort
    /// (Benutzerangaben in der Adresse "http://u:p@host/" werden entfernt und ebenso angemeldet).
    /// Ein HTTP-Fehlerstatus oder ein Verbindungsfehler wird ein Fehler im FehlerObjekt; der Antworttext steht in Antwort.
    /// </summary>
    public class RestWrapper : IRestWrapper
    {
        private string _Url;
        private string _Benutzer;
        private string _Passwort;
        /// <summary>
        /// Base address with user info removed; null until InitialisiereRestClient has run.
        /// </summary>
        private Uri _Basis;

        public RestAntwort _Response { get; private set; }

        public string Antwort
        {
            get { return _Response == null ? null : _Response.Content; }
        }

        public int TimeoutMillisekunden { get; set; } = 30000;

        public void SetzeUrl(string url)
        {
            _Url = url;
        }

        public void SetzeBenutzer(string benutzer, string passwort)
        {
            _Benutzer = benutzer;
            _Passwort = passwort;
        }

        public void InitialisiereRestClient()
        {
            var adresse = new UriBuilder(_Url);
            // URL credentials are used only when no user was set, so SetzeBenutzer takes
            // precedence; escapes are decoded, e.g. a user part "a%40b" becomes "a@b".
            if (string.IsNullOrEmpty(_Benutzer) && !string.IsNullOrEmpty(adresse.UserName))
            {
                _Benutzer = Uri.UnescapeDataString(adresse.UserName);
                _Passwort = Uri.UnescapeDataString(adresse.Password);
            }
            // User info is cleared so it does not appear in the request URI and is sent only in
            // the header.
            adresse.UserName = string.Empty;
            adresse.Password = string.Empty;
            _Basis = adresse.Uri;
        }

        public void InitialisiereRestRequest()
        {
            _Response = null;
        }

        public FehlerObjekt FuehrePostAus(string ressource)
        {
            if (_Basis == null)
            {
                InitialisiereRestClient();
            }
            var anfrage = (HttpWebRequest)WebRequest.Create(_Basis.GetLeftPart(UriPartial.Authority) + "/" + _Basis.AbsolutePath.Trim('/') + (_Basis.AbsolutePath.Trim('/').Length > 0 ? "/" : string.Empty) + ressource);
            anfrage.Method = "POST";
            anfrage.ContentLength = 0;
            anfrage.Timeout = TimeoutMillisekunden;
            if (!string.IsNullOrEmpty(_Benutzer))
            {
                // Value is the Base64 of the UTF-8 bytes of "user:password".
                anfrage.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_Benutzer + ":" + _Passwort));
            }
            try
            {
                using (var antwort = (HttpWebResponse)anfrage.GetResponse())
                {
                    _Response = _Lies(antwort);
                    return new FehlerObjekt();
                }
            }
            catch (WebException ex)
            {
                var antwort = ex.Response as HttpWebResponse;
                // With no HTTP response, as on a timeout, the status is 0, the description is the
                // WebExceptionStatus name and Antwort is null.
                _Response = antwort != null ? _Lies(antwort) : new RestAntwort { StatusCode = 0, StatusDescription = ex.Status.ToString(), Content = null };
                return new FehlerObjekt(string.Format("REST-Aufruf {0} fehlgeschlagen: {1}", anfrage.RequestUri.AbsolutePath, ex.Message));
            }
        }

        /// <summary>
        /// Reads the whole body as UTF-8, whatever charset the response declares.
        /// </summary>
        private static RestAntwort _Lies(HttpWebResponse antwort)
        {
            using (var leser = new StreamReader(antwort.GetResponseStream(), Encoding.UTF8))
            {
                return new RestAntwort { StatusCode = antwort.StatusCode, StatusDescription = antwort.StatusDescription, Content = leser.ReadToEnd() };
            }
        }
    }
}
