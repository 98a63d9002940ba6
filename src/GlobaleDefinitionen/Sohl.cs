/*
 * Maps one sole row and exposes the sole code as Key and sohl_bez as Bezeichnung through
 * AbbildungBasis.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Sohle (Tabelle sohl).</summary>
    [DataContract]
    public class Sohl : AbbildungBasis
    {
        [DataMember] public short sohl_mandant { get; set; }
        [DataMember] public string sohl_sohle { get; set; }
        [DataMember] public string sohl_bez { get; set; }
        [DataMember] public short sohl_editor { get; set; }
        [DataMember] public System.DateTime? sohl_editdat { get; set; }

        /// <summary>
        /// Key is the sohl_sohle text itself, so a null or duplicate code gives a null or duplicate
        /// Key.
        /// </summary>
        public override string Key
        {
            get { return sohl_sohle; }
        }

        public override string Bezeichnung
        {
            get { return sohl_bez; }
        }
    }
}
