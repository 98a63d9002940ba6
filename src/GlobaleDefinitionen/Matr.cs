/*
 * Maps a row of the material table. The material code serves as the Key of AbbildungBasis and the
 * material description as its Bezeichnung.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Material (Tabelle matr).</summary>
    [DataContract]
    public class Matr : AbbildungBasis
    {
        [DataMember] public short matr_mandant { get; set; }
        [DataMember] public string matr_matr { get; set; }
        [DataMember] public string matr_bez { get; set; }
        [DataMember] public short matr_editor { get; set; }
        [DataMember] public System.DateTime? matr_editdat { get; set; }

        public override string Key
        {
            // The key is the material code text itself, not a numeric id.
            get { return matr_matr; }
        }

        public override string Bezeichnung
        {
            get { return matr_bez; }
        }
    }
}
