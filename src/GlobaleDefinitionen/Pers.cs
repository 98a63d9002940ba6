/*
 * Maps one personnel record of a client to data-contract properties; Key returns pers_key_pers as
 * decimal text, while pers_pers and pers_kurz are carried alongside it unchanged.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Das Personal (pers) des Mandanten.</summary>
    [DataContract]
    public class Pers : AbbildungBasis
    {
        [DataMember] public short pers_mandant { get; set; }
        [DataMember] public int pers_key_pers { get; set; }
        [DataMember] public decimal pers_pers { get; set; }
        [DataMember] public string pers_kurz { get; set; }

        public override string Key
        {
            get { return pers_key_pers.ToString(); }
        }
    }
}
