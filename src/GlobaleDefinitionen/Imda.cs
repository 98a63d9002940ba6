using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein importierter Kassensatz (Tabelle imda): die Daten als Text in imda_daten, je Importtyp in seinem Format.</summary>
    [DataContract]
    public class Imda : AbbildungBasis
    {
        [DataMember] public short imda_mandant { get; set; }
        [DataMember] public byte imda_importtyp { get; set; }
        [DataMember] public int imda_importnr { get; set; }
        [DataMember] public int imda_satznr { get; set; }
        [DataMember] public byte imda_status { get; set; }
        [DataMember] public string imda_daten { get; set; }
        /// <summary>Wie weit die Daten gewandelt sind (ImdaWandelstatus); keine Spalte.</summary>
        [DataMember] public byte WandelStatus { get; set; }
    }
}
