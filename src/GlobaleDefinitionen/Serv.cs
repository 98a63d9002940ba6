/*
 * Maps one service row and presents it through AbbildungBasis, with the code serv_serv as Key and
 * serv_bez as Bezeichnung.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Service (Tabelle serv).</summary>
    [DataContract]
    public class Serv : AbbildungBasis
    {
        [DataMember] public short serv_mandant { get; set; }
        [DataMember] public int serv_key_serv { get; set; }
        [DataMember] public string serv_serv { get; set; }
        [DataMember] public string serv_bez { get; set; }
        [DataMember] public short serv_editor { get; set; }
        [DataMember] public DateTime? serv_editdat { get; set; }

        /// <summary>
        /// Key is the code text, not the numeric serv_key_serv, so two rows with the same serv_serv
        /// give the same Key.
        /// </summary>
        public override string Key
        {
            get { return serv_serv; }
        }

        public override string Bezeichnung
        {
            get { return serv_bez; }
        }
    }
}
