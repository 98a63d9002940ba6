using System.Net;

namespace ElvoNex.Tools
{
    /// <summary>Die Antwort eines REST-Aufrufs: Status und Inhalt.</summary>
    public class RestAntwort
    {
        public HttpStatusCode StatusCode { get; set; }
        public string StatusDescription { get; set; }
        public string Content { get; set; }
    }
}
