using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Artikel: seine Grunddaten (agru), die bearbeitete Ausfuehrung (aaus), ihre Attribute (attr), ihre Marktplaetze und die laufende Nummer seiner Artikelnummer.</summary>
    [DataContract]
    public class Artikel : AbbildungBasis
    {
        [DataMember] public Agru Grunddaten { get; set; }
        [DataMember] public Aaus Ausfuehrung { get; set; }
        [DataMember] public string Lfdnr { get; set; }
        [DataMember] public bool ArtikelnummerHatSichGeaendert { get; set; }
        [DataMember] public Artikelpreise Artikelpreise { get; set; }
        [DataMember] public Attr Attribute { get; set; }
        [DataMember] public Ambm ArtikelMindestBestellMenge { get; set; }
        [DataMember] public bool ArtikelIstInAktion { get; set; }
        [DataMember] public ElvoNex.GlobaleDefinitionen.Marktplaetze Marktplaetze { get; set; }

        /// <summary>Die Preise aus Artikelpreise (null, solange es keine gibt).</summary>
        public System.Collections.ObjectModel.ObservableCollection<PreisPosition> Preise
        {
            get { return Artikelpreise == null ? null : Artikelpreise.Preise; }
        }
    }
}
