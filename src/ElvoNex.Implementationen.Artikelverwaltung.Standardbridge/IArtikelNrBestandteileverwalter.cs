using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Bestandteileverwalter der auch artikelNr generieren kann.
    /// </summary>
    public interface IArtikelNrBestandteileverwalter
    {
        /// <summary>
        /// Die <see cref="IArtikelNrEnthaelt">Artikeln die Teil der Artikelnummer sein kann.</see>
        /// </summary>
        IArtikelNrEnthaelt ArtikelNrEnthaelt { get; }

        /// <summary>
        /// Anzahl der Stellen der Artikelnummer.
        /// </summary>
        byte AnzahlStellenArtNr { get; }

        /// <summary>
        /// Gibt an, der ob die Definitionen aus der Datenbank geladen wurden.
        /// </summary>
        bool DefinitionGeladen { get; }

        /// <summary>
        /// Error as plain text, unlike the FehlerObjekt used by the other interfaces here; check it
        /// when Ermittel returns false.
        /// </summary>
        string Fehler { get; }

        /// <summary>
        /// Initialisiert die Implementierung ggflls mit einem neuen Datenzugriff <paramref name="dbZugriff"/>.
        /// </summary>
        /// <param name="dbZugriff">Datenzugriff.</param>
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        /// <summary>
        /// Gibt zurück, ob <see cref="ArtikelNrEnthaelt"/> die gegebene <see cref="bestandteil"/> enthält.
        /// </summary>
        /// <param name="bestandteil">Bestandteil, der gesucht werden soll.</param>
        /// <returns><c>True</c> wenn enthalten, sonst <c>false</c>.</returns>
        bool Enthaelt(ArtikelNrBestandteilTyp bestandteil);

        /// <summary>
        /// Gibt den gesuchten bestandteil-objekt zurück. 
        /// Es wird die Anzahl oder die NR-Länge nicht berücksichtigt.
        /// </summary>
        /// <param name="bestandteil">Bestandteil, der Gesucht werden soll.</param>
        /// <returns>Bestandteil.</returns>
        IArtikelNrElement Gebe(ArtikelNrBestandteilTyp bestandteil);

        /// <summary>
        /// Ermittelt die bestandteile aus der datenbank.
        /// </summary>
        /// <param name="serverParameter">Serverparameter.</param>
        /// <returns><c>True</c> im Erfolgsfall, sonst <c>false</c>.</returns>
        bool Ermittel(ServerParameter serverParameter);

        /// <summary>
        /// Builds an article number from the parameter's components; it relies on the structure in
        /// ArtikelNrEnthaelt and the AnzahlStellenArtNr digits, which DefinitionGeladen shows as
        /// loaded by Ermittel.
        /// </summary>
        string ErstelleArtikelNrAus(ArtikelNummerErstellerParameter parameter);
    }
}
