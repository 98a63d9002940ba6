/*
 * Fetches from the web service the Schaufenster articles that a tenant has added since a given
 * date.
 */
using System;
using System.Globalization;
using GlobaleDefinitionen;

namespace Implementationen.EDI
{
    public class WebArtikelProxy : WebServiceProxyBasis, IWebArtikelProxy
    {
        public SchaufensterArtikelImport HoleSchaufensterArtikel(ServerParameter serverParameter, DateTime datum)
        {
            // The date uses the sortable form yyyy-MM-ddTHH:mm:ss and is escaped, so its colons
            // survive in the query string.
            return _Hole<SchaufensterArtikelImport>("SchaufensterArtikel?mandant=" + serverParameter.Mandant
                + "&seit=" + Uri.EscapeDataString(datum.ToString("s", CultureInfo.InvariantCulture)));
        }
    }
}
