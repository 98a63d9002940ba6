using System.Runtime.Serialization;

namespace ElvoNex.GlobaleDefinitionen.Kundenbestellung.Backend
{
    /// <summary>Die an der Kasse ausgewaehlte Bonposition einer Kundenretoure; ist der Artikel aktiviert, wird er wieder aktiv gesetzt.</summary>
    [DataContract]
    public class RvwAusgewaehlteKassenbonPosition
    {
        /// <summary>
        /// DataMember has no Name, so the property names are the contract names and renaming one
        /// changes the serialized form.
        /// </summary>
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public int Kasse { get; set; }
        [DataMember] public int Kassenstart { get; set; }
        [DataMember] public int Bon { get; set; }
        [DataMember] public int Bonposition { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public bool IstArtikelAktiviert { get; set; }
    }
}
