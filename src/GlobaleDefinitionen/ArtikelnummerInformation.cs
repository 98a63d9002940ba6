/*
 * Links an Artikel and its article-number string with one EigenschaftsInformation entry per part
 * of the number.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Artikelnummer, zerlegt in die Eigenschaften ihrer Teile.</summary>
    [DataContract]
    public class ArtikelnummerInformation
    {
        [DataMember] public Artikel Artikel { get; set; }
        [DataMember] public string Artikelnummer { get; set; }
        [DataMember] public List<EigenschaftsInformation> EigenschaftsInformationen { get; set; }
    }
}
