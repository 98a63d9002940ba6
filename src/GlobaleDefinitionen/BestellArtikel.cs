/*
 * Carries one position of an order letter as a serializable contract with no logic of its own. It
 * holds the bpar row, the per-branch size entries in Sortimente, totals, print switches and
 * supplier data. BestellSortimente repeats the key fields BestellNr, Position, KeyAgru, KeyAaus
 * and KeyFili, so each entry can be matched to its position by those values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Position (bpar) des Bestellbriefs mit ihren Groessen, Summen und Lieferantenangaben.</summary>
    [DataContract]
    public class BestellArtikel : AbbildungBasis
    {
        [DataMember] public int BestellNr { get; set; }
        [DataMember] public short LfdNr { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        /// <summary>
        /// KeyAaus is a byte here and in BestellSortimente, while Bpar.bpar_key_aaus is a short, so
        /// filling it from a Bpar needs an explicit cast.
        /// </summary>
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public short Position { get; set; }
        [DataMember] public Bpar Bpar { get; set; }
        /// <summary>
        /// Not initialised here, so it stays null until whoever builds the position assigns a list.
        /// </summary>
        [DataMember] public List<BestellSortimente> Sortimente { get; set; }
        [DataMember] public decimal Menge { get; set; }
        [DataMember] public decimal SummeEkNetto { get; set; }
        [DataMember] public decimal SummeEkBrutto { get; set; }
        [DataMember] public decimal Rabatt { get; set; }
        [DataMember] public string SortimentsBez { get; set; }
        [DataMember] public int SortimentsMenge { get; set; }
        [DataMember] public string Bemerkung { get; set; }
        [DataMember] public string ArtNrFormatString { get; set; }
        [DataMember] public string Sprache { get; set; }
        [DataMember] public bool FilialweiseDrucken { get; set; }
        [DataMember] public bool Gruppe2Anzeigen { get; set; }
        [DataMember] public bool Gruppe3Anzeigen { get; set; }
        [DataMember] public bool Gruppe4Anzeigen { get; set; }
        [DataMember] public bool SummeAnzeigen { get; set; }
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public decimal LiefNr { get; set; }
        [DataMember] public string LiefKurz { get; set; }
        [DataMember] public bool LieferantIstVereinigung { get; set; }
    }
}
