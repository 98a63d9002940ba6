/*
 * Maps one price range; Key returns prla_key_prla as text, and Bezeichnung returns prla_bez
 * unchanged.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Preislage (Tabelle prla): Schluessel und Bezeichnung.</summary>
    [DataContract]
    public class Prla : AbbildungBasis
    {
        [DataMember] public short prla_mandant { get; set; }
        /// <summary>
        /// The key is a short here, so values run from -32768 to 32767.
        /// </summary>
        [DataMember] public short prla_key_prla { get; set; }
        [DataMember] public string prla_bez { get; set; }

        public override string Key
        {
            get { return prla_key_prla.ToString(); }
        }

        public override string Bezeichnung
        {
            get { return prla_bez; }
        }
    }
}
