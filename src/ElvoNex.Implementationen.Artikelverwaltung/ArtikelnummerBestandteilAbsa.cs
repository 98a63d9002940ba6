using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    /// Stellt Methoden bereit um einen Absabestandteil der Artikelnummer zu setzen, zu prüfen und/oder zu ermitteln.
    /// </summary>
    public class ArtikelnummerBestandteilAbsa : ArtikelnummerBestandteilBasis<Absa>
    {
        /// <summary>
        /// Instanziiert eine neue Instanz vom Typ ArtikelnummerBestandteilAbsa
        /// </summary>
        public ArtikelnummerBestandteilAbsa() : this(new AbsaImplementation())
        {
         
        }

        /// <summary>
        /// Instanziiert eine neue Instanz vom Typ ArtikelnummerBestandteilAbsa
        /// </summary>
        /// <param name="service">Der Datenzugriff, welcher von der Klasse verwendet werden soll.</param>
        public ArtikelnummerBestandteilAbsa(IImplementation<Absa> service) : base(service)
        {
            // The base class LIKE filter matches this column against the characters at
            // Startindex..Startindex+Laenge of the article number.
            _Feldname = "absa_absa";
        }

        /// <summary>
        /// Prüft, ob der Absa-Eigenschaftsbestandteil eingetragen wurde.
        /// </summary>
        /// <param name="artikel">Der zu prüfende Artikel.</param>
        /// <returns>Ist der Absa-Bestandteil eingetragen oder nicht.</returns>
        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            // A missing Ausfuehrung counts as not entered, so Ermittle returns the placeholder
            // failure instead of reading aaus_absa.
            if (artikel.Ausfuehrung == null)
            {
                return false;
            }

            return !string.IsNullOrEmpty(artikel.Ausfuehrung.aaus_absa);
        }

        /// <summary>
        /// Ermittelt den Artikelnummerbestandteil an Hand des Artikelobjekts.
        /// </summary>
        /// <param name="serverParameter">Serverparameter</param>
        /// <param name="artikel">Das Artikelobjekt.</param>
        /// <returns>Der im Artikelobjekt enthaltene Artikelnummerbestandteil.</returns>
        protected override string _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // Returned raw; Ermittle in the base class pads it with placeholders or cuts it to
            // Laenge.
            return artikel.Ausfuehrung.aaus_absa;
        } 
    }
}
