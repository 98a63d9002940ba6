/*
 * Carries a mandant's master data, such as the ILN, language, country, home currency and letter
 * logo setting, as a serializable DataContract.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Stammdaten eines Mandanten (Tabelle mans), etwa seine ILN.</summary>
    [DataContract]
    public class Mans : AbbildungBasis
    {
        [DataMember] public short mans_mandant { get; set; }
        /// <summary>
        /// A string, so leading zeros in the number are kept.
        /// </summary>
        [DataMember] public string mans_ilnummer { get; set; }
        [DataMember] public string mans_spr { get; set; }
        [DataMember] public string mans_land { get; set; }
        [DataMember] public string mans_hauswaer { get; set; }
        [DataMember] public string mans_brief_firmenlogo { get; set; }
    }
}
