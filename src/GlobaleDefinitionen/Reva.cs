using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Versandart (reva, Kuerzel reva_reva) mit ihren Versandkosten und deren Mehrwertsteuerkennzeichen.</summary>
    [DataContract]
    public class Reva : AbbildungBasis
    {
        [DataMember] public short reva_mandant { get; set; }
        [DataMember] public string reva_reva { get; set; }
        [DataMember] public decimal reva_revk { get; set; }
        [DataMember] public short reva_key_mwkz { get; set; }

        public override string Key
        {
            get { return reva_reva; }
        }
    }
}
