using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine erfasste Retoure: die Retourenposition (rvwp) und, fuer eine neue Lagerretoure, die Mengen je Groesse.</summary>
    [DataContract]
    public class RetourePosition : Rvwp
    {
        [DataMember] public IList<GroesseSuche> GroessenListe { get; set; }
    }
}
