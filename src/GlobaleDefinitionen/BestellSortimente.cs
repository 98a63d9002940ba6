/*
 * Carries one size entry of an order position for one branch. It holds the same key fields as
 * BestellArtikel, the quantity, net and gross purchase prices, optional display prices, a group
 * number, print settings and the raw bpag, bpar, grps and fili rows it was built from.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse (bpag mit grps) einer Bestellposition (bpar) in einer Filiale (fili).</summary>
    [DataContract]
    public class BestellSortimente : AbbildungBasis
    {
        [DataMember] public int BestellNr { get; set; }
        [DataMember] public short Position { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public decimal Menge { get; set; }
        [DataMember] public decimal EkNetto { get; set; }
        [DataMember] public decimal EkBrutto { get; set; }
        /// <summary>
        /// Unlike EkNetto and EkBrutto, the display prices are nullable, so an entry can hold a
        /// price without a value to show.
        /// </summary>
        [DataMember] public decimal? EkNettoAnzeige { get; set; }
        [DataMember] public decimal? EkBruttoAnzeige { get; set; }
        [DataMember] public int Gruppe { get; set; }
        [DataMember] public string Sprache { get; set; }
        [DataMember] public bool SummeAnzeigen { get; set; }
        [DataMember] public Bpag Bpag { get; set; }
        [DataMember] public Bpar Bpar { get; set; }
        [DataMember] public Grps Grps { get; set; }
        [DataMember] public Fili Fili { get; set; }
    }
}
