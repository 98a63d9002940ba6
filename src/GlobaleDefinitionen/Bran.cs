/*
 * Maps one row of table bran and exposes it through the base class overrides: bran_branche is
 * returned as Key and bran_bez as Bezeichnung.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Branche (Tabelle bran).</summary>
    [DataContract]
    public class Bran : AbbildungBasis
    {
        [DataMember] public short bran_mandant { get; set; }
        [DataMember] public string bran_branche { get; set; }
        [DataMember] public string bran_bez { get; set; }

        public override string Key
        {
            get { return bran_branche; }
        }

        public override string Bezeichnung
        {
            get { return bran_bez; }
        }
    }
}
