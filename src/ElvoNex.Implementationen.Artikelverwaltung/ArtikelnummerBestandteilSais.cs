using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    ///     Stellt Methoden bereit um einen Saisbestandteil der Artikelnummer zu setzen, zu prüfen und/oder zu ermitteln.
    /// </summary>
    public class ArtikelnummerBestandteilSais : ArtikelnummerBestandteilBasis<Sais>
    {
        /// <summary>
        ///     Instanziiert eine neue Instanz vom Typ ArtikelnummerBestandteilSais
        /// </summary>
        public ArtikelnummerBestandteilSais() : this(new SaisImplementation())
        {
         
        }

        /// <summary>
        ///     Instanziiert eine neue Instanz vom Typ ArtikelnummerBestandteilSais
        /// </summary>
        /// <param name="service">Der Datenzugriff welcher von der Klasse verwendet werden soll.</param>
        public ArtikelnummerBestandteilSais(IImplementation<Sais> service) : base(service)
        {
            _Feldname = "sais_saison";
        }

        /// <summary>
        ///     Prüft, ob der Saison-Eigenschaftsbestandteil eingetragen wurde.
        /// </summary>
        /// <param name="artikel">Der zu prüfende Artikel.</param>
        /// <returns>Ist der Saison-Eigenschaftsbestandteil eingetragen oder nicht.</returns>
        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            if (artikel.Grunddaten == null)
            {
                return false;
            }

            // Only a key greater than 0 counts as entered; 0 or negative yields the placeholder
            // failure.
            return artikel.Grunddaten.agru_key_saison > 0;
        }

        /// <summary>
        ///     Erstellt den anzufügenden Artikelnummerbestandteil an Hand der zur Verfügung stehenden Länge.
        ///     Ist er zu kurz, werden von vorne Nullen eingefäht um jeweils den string auf die Länge 1 vorne aufzufüllen.
        ///     Ist er zu lang, wird der Bestandteil abgeschnitten.
        /// </summary>
        /// <param name="artikelnummerBestandteil">Der zu prüfende Artikelnummerbestandteil.</param>
        /// <returns>Der anzuhängende Artikelnummerbestandteil.</returns>
        protected override string _ErstelleArtikelnummerBestandteilFuer(string artikelnummerBestandteil)
        {
            if (artikelnummerBestandteil.Length < Laenge)
            {
                // Unlike the base class, pads with leading zeros: Laenge 3 turns "7" into "007".
                return artikelnummerBestandteil.PadLeft(Laenge, '0'); 
            }
            return artikelnummerBestandteil.Substring(0, Laenge);
        }

        /// <summary>
        ///     Ermittelt den Artikelnummerbestandteil an Hand des Artikelobjekts.
        /// </summary>
        /// <param name="serverParameter">Serverparameter</param>
        /// <param name="artikel">Das Artikelobjekt.</param>
        /// <returns>Der im Artikelobjekt enthaltene Artikelnummerbestandteil.</returns>
        protected override string _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // The article stores only the key; the displayed season value comes from a lookup by
            // that key.
            short keySaison = artikel.Grunddaten.agru_key_saison;

            IList<Filterkriterium> filter = _ErstelleSaisFilter(keySaison);
            ObservableCollection<Sais> saisons = _Service.HoleAlleFuerFilter(serverParameter, filter);

            // No row for the key: returns Laenge placeholders. These already have full length and
            // pass the padding step unchanged.
            if (!saisons.Any())
            {
                return string.Empty.PadRight(Laenge, _Platzhalter);
            }

            var saison = saisons.First();
            // Invariant culture keeps the digits independent of the server locale.
            return saison.sais_saison.ToString(CultureInfo.InvariantCulture);
        }

        private IList<Filterkriterium> _ErstelleSaisFilter(short keySais)
        {
            var saisonFilter = new Filterkriterium
            {
                Filtertyp = Filtertyp.SQL,
                Operator = Operator.Gleich,
                Wert = keySais,
                Tabellenfeld = "sais_key_saison"
            };
            return new List<Filterkriterium>
            {
                saisonFilter
            };
        }

        /// <summary>
        ///     Erstellt auf Grundlage einer Abbildung eine Liste von Eigenschaftsinformationen.
        /// </summary>
        protected override IList<EigenschaftsInformation> _ErstelleEigenschaftsinformation(Sais abbildung)
        {
            if (abbildung == null)
            {
                return new List<EigenschaftsInformation>();
            }

            return new List<EigenschaftsInformation>
            {
                new EigenschaftsInformation
                {
                    // Wert and Schluessel are formatted invariantly, the same way as in
                    // _ErmittleArtikelnummerBestandteil.
                    Artikeleigenschaft = Artikeleigenschaft.Saison,
                    Bezeichnung = abbildung.Bezeichnung,
                    Wert = abbildung.sais_saison.ToString(CultureInfo.InvariantCulture),
                    Schluessel = abbildung.sais_key_saison.ToString(CultureInfo.InvariantCulture)
                }
            };
        }

        /// <summary>
        ///     Gibt das erste Element aus einer nach sais_key_saison absteigend sortierten Liste zurück.
        /// </summary>
        /// <param name="liste">Die Liste an Elementen.</param>
        /// <returns>Das erste Element oder default(T).</returns>
        protected override Sais _GebeErstesElementAusSortierterListeZurueck(ObservableCollection<Sais> liste)
        {
            // The entry with the highest sais_key_saison wins. An empty list gives null, which
            // resets the segment.
            return liste.OrderByDescending(x => x.sais_key_saison).FirstOrDefault();
        }


        /// <summary>
        ///     Holt eine Liste an Abbildungen.
        /// </summary>
        /// <param name="parameter">Serverparameter</param>
        /// <param name="artikelnummerInformation">Die Information für welche Abbildungen gefunden werden sollen.</param>
        /// <returns>Eine (gefilterte) Liste an Abbildungen.</returns>
        protected override ObservableCollection<Sais> _HoleAbbildungen(ServerParameter parameter, ArtikelnummerInformation artikelnummerInformation)
        {
            // The checks up to the Substring keep it from throwing and return an empty list, which
            // leads to a reset.
            if (string.IsNullOrEmpty(artikelnummerInformation.Artikelnummer))
            {
                return new ObservableCollection<Sais>();
            }

            if (Startindex > artikelnummerInformation.Artikelnummer.Length)
            {
                return new ObservableCollection<Sais>();
            }

            if (Startindex + Laenge > artikelnummerInformation.Artikelnummer.Length)
            {
                return new ObservableCollection<Sais>();
            }

            if (Laenge < 1)
            {
                return new ObservableCollection<Sais>();
            }

            var saisonstring = artikelnummerInformation.Artikelnummer.Substring(Startindex, Laenge);

            // A blank segment, for example placeholders added by padding, skips the lookup.
            if (string.IsNullOrWhiteSpace(saisonstring))
            {
                return new ObservableCollection<Sais>();
            }

            Byte saisonnummer;
            // A byte holds 0-255; if parsing fails, saisonnummer stays 0 and is still passed to
            // the lookup.
            Byte.TryParse(saisonstring, out saisonnummer);

            // Requires the service to implement ISaisImplementation; any other service passed to
            // the constructor throws InvalidCastException here.
            var saisons =
                ((ISaisImplementation)_Service).ErmittleAktuelleListeFuer(parameter, saisonnummer)
                .OrderByDescending(x => x.sais_key_saison);

            return new ObservableCollection<Sais>(saisons);
        }
    }

}
