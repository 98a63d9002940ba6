using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Naechster Liefertermin und naechste Verteilung aus den offenen Bestellpositionen (bpar) eines Artikels.</summary>
    [DataContract]
    public class KennzahlenWerteBpar
    {
        [DataMember] public DateTime? NaechsterLiefertermin { get; set; }
        [DataMember] public DateTime? NaechsteVerteilung { get; set; }
    }
}
