using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine erfasste Retoure: die Retourenposition (rvwp) und, fuer eine neue Lagerretoure, die Mengen je Groesse.</summary>
    [DataContract]
    public class RetourePosition : Rvwp
    {
        [DataMember] public IList<GroesseSuche> GroessenListe { get; set; }
        [DataMember] public string pers_kurz { get; set; }
        [DataMember] public decimal pers_pers { get; set; }
        [DataMember] public string fili_kurz { get; set; }
        [DataMember] public decimal fili_fili { get; set; }
    }
}
