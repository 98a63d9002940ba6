using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.WebService;

namespace Implementationen.EDI
{
    /// <summary>Der Artikel-Webservice des Webshops: nimmt manuell angelegte Artikel auf.</summary>
    public interface IWebManuelleArtikelProxy
    {
        /// <summary>
        /// The whole list is sent in one request; failures surface as exceptions.
        /// </summary>
        void SpeichereManuelleArtikel(ServerParameter serverParameter, IList<ManuellerArtikel> artikelliste);
    }
}
