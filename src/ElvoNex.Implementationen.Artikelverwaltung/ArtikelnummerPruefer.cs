using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using ElvoNex.Resourcen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    ///     Stellt Funktionalität bereit um Artikelnummer (auch teilweise) zu prüfen.
    /// </summary>
    public class ArtikelnummerPruefer : IArtikelnummerPruefer
    {
        /// <summary>
        ///     Der zu verwendende Datenzugriff.
        /// </summary>
        private readonly IArauService _ArauService;

        /// <summary>
        ///     Instanziiert eine neue Instanz der Klasse ArtikelnummerPruefer.
        /// </summary>
        public ArtikelnummerPruefer() : this(new ArauImplementation())
        {
            
        }

        /// <summary>
        ///     Instanziiert eine neue Instanz der Klasse ArtikelnummerPruefer.
        /// </summary>
        /// <param name="arauService">Der zu verwendente Datenzugriff.</param>
        public ArtikelnummerPruefer(IArauService arauService)
        {
            _ArauService = arauService;
        }

        /// <summary>
        ///     Initialisiert die Implementation mithilfe eines IDbZugriffe
        /// </summary>
        /// <param name="dbZugriff">Die zu verwendende Zugriffsebene</param>
        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _ArauService.InitialisiereImplementation(dbZugriff);
        }

        /// <summary>
        ///     Prüft, ob die Artikelnummer für ein Artikelobjekt verwendbar ist.
        /// </summary>
        /// <param name="parameter">Serverparameter</param>
        /// <param name="artikel">Artikel bei welchem die Artikelnummer geprüft werden soll.</param>
        /// <returns>Das Ergebnisobjekt, welches u.a. anzeigt, ob der Prüfvorgang erfolgreich war und ggf. die zu verwendente Artikelnummer enthält.</returns>
        public FehlerObjekt Pruefe(ServerParameter parameter, Artikel artikel)
        {
            // Grunddaten must be non-null here.
            string artikelnummer = artikel.Grunddaten.agru_anr;
            if (artikelnummer.IsNullOrWhiteSpace())
            {
				return new FehlerObjekt(StaticsResourcen.Resourcen["KeineArtikelNr"]);              
            }

            // Any space is rejected. Placeholders written by the part classes are spaces, so a
            // number with unfilled segments fails here.
            if (!artikelnummer.IsNullOrWhiteSpace() && artikelnummer.Contains(" "))
            {
				return new FehlerObjekt(StaticsResourcen.Resourcen["ArtikelNrEnthaeltLeerzeichen"]);
            }

            // A number containing '~' is reported as having no free running number left.
            if (artikelnummer.Contains("~"))
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["KeineWeitereLaufendeNummerMehrFrei"]);
            }

            // Loads the Arau rows with arau_key_gebe = 1. The number must have exactly that many
            // characters: 10 rows require 10 characters.
            var arauS = _ArauService.HoleAlleFuerFilter(parameter, _ErstelleFilterkriterienFuerArau());

            if (artikelnummer.Length != arauS.Count)
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["LaengeArtNrUngueltig"]);
            }

            // An FehlerObjekt without a message means the check passed.
            return new FehlerObjekt();
        }

		private IList<Filterkriterium> _ErstelleFilterkriterienFuerArau()
        {
            return new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.SQL,
                    Operator = "=",
                    Tabellenfeld = "arau_key_gebe",
                    Wert = 1
                }
            };
        }
    }
}
