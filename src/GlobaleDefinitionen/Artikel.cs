using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Artikel: seine Grunddaten (agru), die bearbeitete Ausfuehrung (aaus), ihre Attribute (attr), ihre Marktplaetze und die laufende Nummer seiner Artikelnummer.</summary>
    [DataContract]
    [KnownType(typeof(Artikeldaten))]
    public class Artikel : AbbildungBasis, IArtikel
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
        [DataMember] public System.Collections.Generic.IList<Aean> AeanGroessenListe { get; set; }
        [DataMember] public System.Collections.Generic.IList<ArtikelSortiment> ArtikelSortimente { get; set; }
        [DataMember] public System.Collections.Generic.IList<Akek> Konditionensgruppen { get; set; }
        [DataMember] public ElvoNex.GlobaleDefinitionen.Artikelverwaltung.AenderungsInfo AenderungsInfo { get; set; }

        /// <summary>Geaendert heisst: neu, geaendert oder geloescht (nicht unveraendert, nicht nur initialisiert).</summary>
        private static bool _IstGeaendert(IAbbildung teil)
        {
            return teil != null && (teil.Status == ElementStatus.Neu || teil.Status == ElementStatus.Geaendert || teil.Status == ElementStatus.Geloescht);
        }

        private static bool _IstEinesGeaendert<T>(System.Collections.Generic.IEnumerable<T> teile) where T : IAbbildung
        {
            return teile != null && System.Linq.Enumerable.Any(teile, x => _IstGeaendert(x));
        }

        public bool EsWurdenArtikeldatenGeaendert() { return _IstGeaendert(this); }
        public bool EsWurdenArtikelgrunddatenGeaendert() { return _IstGeaendert(Grunddaten); }
        public bool EsWurdenAusfuehrungGeandert() { return _IstGeaendert(Ausfuehrung); }
        public bool EsWurdenArtikelattributeGeandert() { return _IstGeaendert(Attribute); }
        public bool EsWurdenArtikelMindestbestellmengeGeaendert() { return _IstGeaendert(ArtikelMindestBestellMenge); }
        public bool EsWurdenAeanPositionenGeandert() { return _IstEinesGeaendert(AeanGroessenListe); }
        public bool EsWurdenArtikelsortimenteGeandert() { return _IstEinesGeaendert(ArtikelSortimente); }
        public bool EsWurdenArtikelKonditionsgruppenGeaendert() { return _IstEinesGeaendert(Konditionensgruppen); }

        /// <summary>Die Preise gelten als geaendert, wenn es Preise gibt und Artikelpreise selbst, eine PreisPosition oder ihr EK/VK geaendert ist
        /// (leere Artikelpreise, wie die Standardwerte sie anlegen, haben nichts zu speichern).</summary>
        public bool EsWurdenArtikelpreiseGeaendert()
        {
            return Artikelpreise != null && System.Linq.Enumerable.Any(Preise ?? new System.Collections.ObjectModel.ObservableCollection<PreisPosition>()) && (_IstGeaendert(Artikelpreise) || System.Linq.Enumerable.Any(Preise ?? new System.Collections.ObjectModel.ObservableCollection<PreisPosition>(),
                x => x != null && (_IstGeaendert(x) || _IstGeaendert(x.Ek) || _IstGeaendert(x.Vk))));
        }

        /// <summary>Die Preise aus Artikelpreise (null, solange es keine gibt).</summary>
        public System.Collections.ObjectModel.ObservableCollection<PreisPosition> Preise
        {
            get { return Artikelpreise == null ? null : Artikelpreise.Preise; }
        }
    }
}
