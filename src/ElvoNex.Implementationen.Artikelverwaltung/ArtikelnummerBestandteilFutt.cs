using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    ///     Stellt Methoden bereit um einen Futterbestandteil der Artikelnummer zu setzen, zu prüfen und/oder zu ermitteln.
    /// </summary>
    public class ArtikelnummerBestandteilFutt : ArtikelnummerBestandteilBasis<Futt>
    {
        /// <summary>
        /// Instanziiert eine neue Instanz vom Typ ArtikelnummerBestandteilFutt
        /// </summary>
        public ArtikelnummerBestandteilFutt() : this(new FuttImplementation())
        {
         
        }

        /// <summary>
        /// Instanziiert eine neue Instanz vom Typ ArtikelnummerBestandteilFutt
        /// </summary>
        /// <param name="service">Der Datenzugriff welcher von der Klasse verwendet werden soll.</param>
        public ArtikelnummerBestandteilFutt(IImplementation<Futt> service) : base(service)
        {
            // The base class LIKE filter matches this column against the segment at
            // Startindex..Startindex+Laenge of the article number.
            _Feldname = "futt_futter";
        }

        /// <summary>
        /// Prüft, ob der Futt-Eigeschaftsbestandteil eingetragen wurde.
        /// </summary>
        /// <param name="artikel">Der zu prüfende Artikel.</param>
        /// <returns>Ist der Futt-Bestandteil eingetragen oder nicht.</returns>
        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            // A missing Ausfuehrung counts as not entered, so Ermittle returns the placeholder
            // failure instead of reading aaus_futter.
            if (artikel.Ausfuehrung == null)
            {
                return false;
            }

            return !string.IsNullOrEmpty(artikel.Ausfuehrung.aaus_futter);
        }

        /// <summary>
        /// Ermittelt den Artikelnummerbestandteil an Hand des Artikelobjekts.
        /// </summary>
        /// <param name="serverParameter">Serverparameter</param>
        /// <param name="artikel">Das Artikelobjekt.</param>
        /// <returns>Der im Artikelobjekt enthaltene Artikelnummerbestandteil.</returns>
        protected override string _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // Returned raw; the base class pads it with placeholders or cuts it to Laenge in
            // Ermittle.
            return artikel.Ausfuehrung.aaus_futter;
        } 
    }
}
