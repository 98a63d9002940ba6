using System;
using GlobaleDefinitionen;

namespace Implementationen.EDI
{
    /// <summary>Der Artikel-Webservice des Webshops: liefert die Schaufensterartikel.</summary>
    public interface IWebArtikelProxy
    {
        /// <summary>Die Artikel, die seit dem Datum ins Schaufenster gestellt wurden, mit ihren EANs.</summary>
        SchaufensterArtikelImport HoleSchaufensterArtikel(ServerParameter serverParameter, DateTime datum);
    }
}
