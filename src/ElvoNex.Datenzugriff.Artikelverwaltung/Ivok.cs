using System.Runtime.Serialization;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    /// <summary>Ein Kopf (Tabelle ivok) einer Lieferantenrechnung (Invoic) aus der Datei ivod.</summary>
    [DataContract]
    public class Ivok : AbbildungBasis
    {
        /// <summary>
        /// ivok_key_ivod and ivok_key_ivok together identify a header.
        /// </summary>
        [DataMember] public int ivok_key_ivod { get; set; }
        [DataMember] public short ivok_key_ivok { get; set; }
        [DataMember] public short ivok_status { get; set; }
    }
}
