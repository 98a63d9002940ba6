/*
 * Data contract for printing one return, chosen by its rvwp key, as a customer letter, with its
 * print kind, preview flag and the house currency passed along as text.
 */
using System.Runtime.Serialization;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen
{
    /// <summary>Welche Retoure (rvwp-Schluessel) als Kundenanschreiben gedruckt wird.</summary>
    [DataContract]
    public class RetourenKundenanschreibenBelegparameter
    {
        [DataMember] public int KeyRvwp { get; set; }
        [DataMember] public RetourenDruckart Druckart { get; set; }
        [DataMember] public bool Vorschau { get; set; }
        [DataMember] public string Hauswaehrung { get; set; }
    }
}
