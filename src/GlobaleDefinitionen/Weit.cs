/*
 * Serializable record of one weit row whose AbbildungBasis Key and Bezeichnung are served from
 * weit_weite and weit_bez.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Weite (Tabelle weit).</summary>
    [DataContract]
    public class Weit : AbbildungBasis
    {
        [DataMember] public short weit_mandant { get; set; }
        [DataMember] public string weit_weite { get; set; }
        [DataMember] public string weit_bez { get; set; }
        [DataMember] public short weit_editor { get; set; }
        [DataMember] public System.DateTime? weit_editdat { get; set; }

        /// <summary>
        /// Key leaves out weit_mandant, so rows of different mandants with the same weit_weite have
        /// equal keys.
        /// </summary>
        public override string Key
        {
            get { return weit_weite; }
        }

        public override string Bezeichnung
        {
            get { return weit_bez; }
        }
    }
}
