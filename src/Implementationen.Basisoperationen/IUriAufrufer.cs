/*
 * Contract for calling an address and keeping the response text in Antwort.
 */
using System.Net;

namespace Implementationen.Basisoperationen
{
    public interface IUriAufrufer
    {
        string Antwort { get; }
        HttpStatusCode RufeAuf(string uri);
    }
}
