/*
 * Plain settable holder with one value per article-number component; unlike its neighbours, it has
 * no DataContract attribute.
 */
namespace GlobaleDefinitionen
{
    /// <summary>Die Werte, aus denen eine Artikelnummer nach ihrem Aufbau zusammengesetzt wird.</summary>
    public class ArtikelNummerErstellerParameter
    {
        public string Farbe { get; set; }
        public string Material { get; set; }
        public string Form { get; set; }
        public string Weite { get; set; }
        public string Absatz { get; set; }
        public string Futter { get; set; }
        public string Sohle { get; set; }
        public string Erlebnis { get; set; }
        /// <summary>
        /// Saison is nullable and can stay unset, while Laufenden_Nr is a plain int that is 0 when
        /// not set.
        /// </summary>
        public int? Saison { get; set; }
        public string Warengruppen { get; set; }
        public int Laufenden_Nr { get; set; }
    }
}
