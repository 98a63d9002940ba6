using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Zeile einer Reduzierungsmatrix: fuer Kennzahlen von Von bis Bis gilt die Reduzierung.</summary>
    [DataContract]
    public class PreisAenderungsMatrix
    {
        [DataMember] public decimal Von { get; set; }
        [DataMember] public decimal Bis { get; set; }
        [DataMember] public decimal Reduzierung { get; set; }
    }
}
