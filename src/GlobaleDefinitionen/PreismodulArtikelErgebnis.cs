using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Artikel einer Preismodul-Aktion und, waehrend sie geholt werden, der Name ihrer Arbeitstabelle.</summary>
    [DataContract]
    public class PreismodulArtikelErgebnis : Ergebnis
    {
        [DataMember] public IList<PreismodulArtikel> Daten { get; set; }
        [DataMember] public string TempTabName { get; set; }
    }
}
