using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    ///     Stellt Methoden bereit um einen Sonderzeichenbestandteil der Artikelnummer zu setzen, zu prüfen und/oder zu ermitteln.
    /// </summary>
    public class ArtikelnummerBestandteilSonderzeichen : IArtikelnummerBestandteil
    {
        /// <summary>
        ///     Das Sonderzeichen, welches für diese Instanz verwendet wird.
        /// </summary>
        private readonly string _Sonderzeichen;

        /// <summary>
        ///     Der zu verwendente Artikeleigenschaftstyp.
        /// </summary>
        public Artikeleigenschaft Artikeleigenschaft { get; set; }

        /// <summary>
        ///     Der Startindex (beginnend bei 0) des Arikelnummerbestandteils.
        /// </summary>
        public int Startindex { get; set; }

        /// <summary>
        ///     Die länge des Artikelnummerbestandteils.
        /// </summary>
        public int Laenge { get; set; }

        /// <summary>
        /// Instanziiert eine neue Instanz vom Typ ArtikelnummerBestandteilSonderzeichen.
        /// </summary>
        /// <param name="sonderzeichen">Das Sonderzeichen, welches für diese Instanz verwendet werden soll.</param>
        public ArtikelnummerBestandteilSonderzeichen(string sonderzeichen)
        {
            // The string is repeated Laenge times, so a multi-character value produces a longer
            // chain.
            _Sonderzeichen = sonderzeichen;
        }

        #region Implementation of IArtikelnummerBestandteil

        /// <summary>
        ///     Setzt einen Sonderzeichenbestandteil in der Artikelnummer.
        /// </summary>
        /// <param name="parameter">Serverparameter welche für das Setzen benötigt werden.</param>
        /// <param name="artikelnummerInformation">Das Artikelnummerinformationsobjekt für das Setzen der Artikelnummer</param>
        public void Setze(ServerParameter parameter, ArtikelnummerInformation artikelnummerInformation)
        {
            // Unlike the base class, the number is not padded first; the chain is written from
            // Startindex as it stands.
            artikelnummerInformation.Artikelnummer = artikelnummerInformation.Artikelnummer.ErsetzenAb(Startindex, _ErmittleZeichenKette());
        }

        /// <summary>
        ///     Ermittelt einen Sonderzeichenbestandteil eines Artikels.
        ///     Neben der Rückgabe des Sonderzeichens, wird dieser Teil auch noch in der Artikelnummer des gegebenen Artikels ersetzt.
        ///     Dies bedeutet, das übergebene Artikelobjekt wird verändert.
        /// </summary>
        /// <param name="parameter">Serverparameter, welche beim Suchen der Eigenschaft verwendet werden.</param>
        /// <param name="artikel">Der Artikel, an Hand welches die Eigenschaft ermittelt werden soll.</param>
        /// <returns>Das normalerweise das der Eigenschaftstabelle zugeordnete Sonderzeichen.</returns>
        public Ergebnis<string> Ermittle(ServerParameter parameter, Artikel artikel)
        {
            string zeichenKette = _ErmittleZeichenKette();
            // Grunddaten must be non-null. A null agru_anr is left untouched, and only the chain
            // is returned.
            if (artikel.Grunddaten.agru_anr != null)
            {
                // Changes the article passed in; callers see the modified agru_anr afterwards.
                artikel.Grunddaten.agru_anr = artikel.Grunddaten.agru_anr.ErsetzenAb(Startindex, zeichenKette);
            }
            return Ergebnis<string>.Erfolg(zeichenKette);
        }

        private string _ErmittleZeichenKette()
        {
            string sonderzeichen = _Sonderzeichen;
            string zeichenKette = string.Empty;
            // Example: "-" with Laenge 3 gives "---"; Laenge 0 or less gives an empty string.
            for (var i = 0; i < Laenge; i++)
            {
                zeichenKette += sonderzeichen;
            }
            return zeichenKette;
        }

        #endregion
    }
}
