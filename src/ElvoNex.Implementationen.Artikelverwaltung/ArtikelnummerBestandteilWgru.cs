using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    /// Stellt Methoden bereit um einen Wgrubestandteil der Artikelnummer zu setzen, zu prüfen und/oder zu ermitteln.
    /// </summary>
    public class ArtikelnummerBestandteilWgru : ArtikelnummerBestandteilBasis<Wgru>
    {
        /// <summary>
        /// Instanziiert eine neue Instanz vom Typ ArtikelnummerBestandteilWgru
        /// </summary>
        public ArtikelnummerBestandteilWgru() : this(new WgruImplementation())
        {
         
        }

        /// <summary>
        /// Instanziiert eine neue Instanz vom Typ ArtikelnummerBestandteilWgru
        /// </summary>
        /// <param name="service">Der Datenzugriff welcher von der Klasse verwendet werden soll.</param>
        public ArtikelnummerBestandteilWgru(IImplementation<Wgru> service) : base(service)
        {
            // The base class LIKE filter matches this column against the segment at
            // Startindex..Startindex+Laenge of the article number.
            _Feldname = "wgru_warengrp";
        }

        /// <summary>
        /// Prüft, ob der WGRUeigeschaftsbestandteil eingetragen wurde.
        /// </summary>
        /// <param name="artikel">Der zu prüfende Artikel.</param>
        /// <returns>Ist der WGRU-Bestandteil eingetragen oder nicht.</returns>
        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            // Missing Grunddaten counts as not entered, so Ermittle returns the placeholder
            // failure instead of reading agru_warengrp.
            if (artikel.Grunddaten == null)
            {
                return false;
            }
            return !string.IsNullOrEmpty(artikel.Grunddaten.agru_warengrp);
        }
        
        /// <summary>
        ///     Ermittelt den Artikelnummerbestandteil an Hand des Artikelobjekts.
        /// </summary>
        /// <param name="serverParameter">Serverparameter</param>
        /// <param name="artikel">Das Artikelobjekt.</param>
        /// <returns>Der im Artikelobjekt enthaltene Artikelnummerbestandteil.</returns>
        protected override string _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // Returned raw; the base class pads it with placeholders or cuts it to Laenge in
            // Ermittle.
            return artikel.Grunddaten.agru_warengrp;
        }
    }
}
