/*
 * Holds one flat, serializable row of the action price-tag report, keeping each code next to its
 * text, such as Farbe and FarbBez, Weite and WeiteBez, Saison and SaisonBez.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Position des Reports Aktions-Auszeichnungsliste: Artikel, Filiale, Groessen, alter und neuer Preis, Menge.</summary>
    [DataContract]
    public class PmaArtikellisteReportPosition
    {
        [DataMember] public short Mandant { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        /// <summary>
        /// KeyAaus is a byte here, so only variant keys 0 to 255 fit, while Pmap holds
        /// pmap_key_aaus as a short.
        /// </summary>
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public string ArtikelNr { get; set; }
        [DataMember] public int IdentNr { get; set; }
        [DataMember] public string LiefArtikelNr { get; set; }
        [DataMember] public string Modell { get; set; }
        [DataMember] public string Bemerkung { get; set; }
        [DataMember] public int LieferantenNr { get; set; }
        [DataMember] public string Lieferant { get; set; }
        [DataMember] public int FilialNr { get; set; }
        [DataMember] public string Filiale { get; set; }
        /// <summary>
        /// Sizes are strings, so any comparison of GroesseVon and GroesseBis is by text: "10" sorts
        /// before "9".
        /// </summary>
        [DataMember] public string GroesseVon { get; set; }
        [DataMember] public string GroesseBis { get; set; }
        [DataMember] public decimal AlterPreis { get; set; }
        [DataMember] public decimal NeuerPreis { get; set; }
        /// <summary>
        /// Menge, FilialMenge and GruppierungsMenge are three separate ints; none is derived from
        /// the others within this class.
        /// </summary>
        [DataMember] public int Menge { get; set; }
        [DataMember] public int FilialMenge { get; set; }
        [DataMember] public int GruppierungsMenge { get; set; }
        [DataMember] public string Farbe { get; set; }
        [DataMember] public string FarbBez { get; set; }
        [DataMember] public string Weite { get; set; }
        [DataMember] public string WeiteBez { get; set; }
        [DataMember] public string Handelmarke { get; set; }
        [DataMember] public string HandelmarkeBez { get; set; }
        [DataMember] public string Erlebnis { get; set; }
        [DataMember] public string ErlebnisBez { get; set; }
        [DataMember] public byte Saison { get; set; }
        [DataMember] public string SaisonBez { get; set; }
        [DataMember] public string Warengruppe { get; set; }
        [DataMember] public string WarengruppeKurz { get; set; }
        [DataMember] public int LaufendeNr { get; set; }
        /// <summary>
        /// Bildname and the image bytes travel together, so a serialized row grows by the full size
        /// of Bild.
        /// </summary>
        [DataMember] public string Bildname { get; set; }
        [DataMember] public byte[] Bild { get; set; }
        [DataMember] public string Sortiment { get; set; }
        [DataMember] public string Sortiment2 { get; set; }
        [DataMember] public string Sortiment3 { get; set; }
        /// <summary>
        /// PosRef is a byte, while Pmap keeps pmap_pos_ref as a short.
        /// </summary>
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public string Sprache { get; set; }
    }
}
