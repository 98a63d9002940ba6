using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Min- und Maxmenge einer Filiale und Groesse fuer die abes.</summary>
    [DataContract]
    public class ArtikelInfoNosMengen
    {
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public decimal? MinMenge { get; set; }
        [DataMember] public decimal? MaxMenge { get; set; }
    }
}
