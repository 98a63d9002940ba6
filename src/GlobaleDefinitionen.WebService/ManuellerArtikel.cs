using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.WebService
{
    /// <summary>Ein manuell (nicht per EDI) angelegter Artikel fuer den Artikel-Webservice: seine Eigenschaften und sein Bild.</summary>
    [DataContract]
    public class ManuellerArtikel
    {
        [DataMember] public int Key { get; set; }
        [DataMember] public string Bildname { get; set; }
        /// <summary>
        /// The initialiser only runs on construction; deserialisation skips it, so a received
        /// object can still have null here.
        /// </summary>
        [DataMember] public List<ManuellerArtikelEigenschaft> Eigenschaften { get; set; } = new List<ManuellerArtikelEigenschaft>();

        /// <summary>Der Name des Bildes im Webservice: der Artikelschluessel mit der Endung des Bildes.</summary>
        public string BildnameWebService
        {
            // Example: Key 4711 with Bildname " foto.JPG " gives "4711.JPG"; an empty Bildname
            // gives null.
            get { return string.IsNullOrEmpty(Bildname) ? null : Key + System.IO.Path.GetExtension(Bildname.Trim()); }
        }
    }
}
