using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Wohin die Dispos eines kopierten Artikels gebucht werden: Auftrag, Liefertermin, Druckvorgaben.</summary>
    [DataContract]
    public class DispoInfo
    {
        [DataMember] public int BestellNummer { get; set; }
        [DataMember] public DateTime Liefertermin { get; set; }
        [DataMember] public DruckVorgabe DruckVorgabe { get; set; }
    }
}
