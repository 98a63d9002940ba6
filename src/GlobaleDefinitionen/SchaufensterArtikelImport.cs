/*
 * Wraps the article web service's shop window articles, each with its key and EANs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Antwort des Artikel-Webservices: die Schaufensterartikel.</summary>
    [DataContract]
    public class SchaufensterArtikelImport
    {
        [DataMember] public List<Sfia> ArtikelListe { get; set; }
    }
}
