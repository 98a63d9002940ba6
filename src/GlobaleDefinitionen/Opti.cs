using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Optionswert (Tabelle opti): Nummer, Mandant, Benutzer (leer: fuer alle) und Wert als Text.</summary>
    [DataContract]
    public class Opti : AbbildungBasis
    {
        [DataMember] public short opti_mandant { get; set; }
        [DataMember] public short opti_option { get; set; }
        [DataMember] public string opti_userid { get; set; }
        [DataMember] public string opti_wert { get; set; }
        [DataMember] public DateTime? opti_editdat { get; set; }
    }
}
