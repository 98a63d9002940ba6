using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Wie Transfers gebucht werden: Menge 0 bucht die offene Menge einer Position, sonst hoechstens Menge Stueck;
    /// DifferenzenEinstellung sagt, ob offene Differenzen storniert werden (Eingang: ungleich 0, Storno: 2);
    /// DruckVorgabe, was zum Eingang gedruckt wird.
    /// </summary>
    [DataContract]
    public class TrfsBuchnungsEinstellungen
    {
        [DataMember] public int Menge { get; set; }
        [DataMember] public int DifferenzenEinstellung { get; set; }
        [DataMember] public DruckVorgabe DruckVorgabe { get; set; }
    }
}
