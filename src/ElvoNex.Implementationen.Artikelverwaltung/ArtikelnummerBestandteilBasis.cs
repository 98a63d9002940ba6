using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    ///     Stellt abstrakte Attribute, Felder und Methoden für das
    ///     setzen von Artikelnummerbestandteilen bereit.
    /// </summary>
    public abstract partial class ArtikelnummerBestandteilBasis<T> : IArtikelnummerBestandteil where T : IAbbildung, new()
    {
        /// <summary>
        ///     Der zu verwendente Artikeleigenschaftstyp.
        ///     1 = Farbe
        ///     2 = Material
        ///     3 = Form
        ///     4 = Weite
        ///     5 = Absatz
        ///     6 = Futter
        ///     7 = Sohle
        ///     8 = Ersatzteile
        ///     9 = Brandsohlen
        ///     15 = Fedas
        ///     100 = Saison
        ///     102 = Warengruppe
        ///     200 = Laufende Nummer
        ///     201 = Sonderzeichen -
        ///     202 = Sonderzeichen +
        ///     203 = Sonderzeichen _
        ///     204 = Sonderzeichen .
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
        ///     Ist das Zeichen, welches verwendet wird, um die Artikelnummer zu füllen.
        /// </summary>
        protected char _Platzhalter = ' ';

        /// <summary>
        ///     Feldname der Eigenschaft
        /// </summary>
        protected string _Feldname;

        /// <summary>
        ///     Serverparameter
        /// </summary>
        protected ServerParameter _Parameter;

        /// <summary>
        ///     Instanziiert eine neue Instanz vom Typ ArtikelnummerBestandteilBasis
        /// </summary>
        /// <param name="service">Der zu verwendente Datenzugriff.</param>
        protected ArtikelnummerBestandteilBasis(IImplementation<T> service)
        {
            _Service = service;
        }

        /// <summary>
        ///     Der zu verwendente Datenzugriff.
        /// </summary>
        protected readonly IImplementation<T> _Service;

        /// <summary>
        ///     Setzt den Artikelnummerbestandteil an Hand der übergebenen Artikelnummer mithilfe der übergenenen Artikeleigenschaft.
        ///     Sind die übergebenen Stammdaten nicht vorhanden, wird der Wert in der Artikelnummer auf Leerzeichen gesetzt.
        /// </summary>
        /// <param name="parameter">Serverparameter für die DB-Verbindung</param>
        /// <param name="artikelnummerInformation">Informationsobjekt an Hand welchem der Artikelnummerbestandteil gesetzt werden soll.</param>
        public void Setze(ServerParameter parameter, ArtikelnummerInformation artikelnummerInformation)
        {
            _Parameter = parameter;
            _ErweitereArtikelnummerMitPlatzhaltern(artikelnummerInformation);
            _Setze(parameter, artikelnummerInformation);
        }

        private void _Setze(ServerParameter parameter, ArtikelnummerInformation artikelnummerInformation)
        {
            var abbildung = _HoleAbbildung(parameter, artikelnummerInformation);
            if (!_ExistierenDieStammdaten(abbildung))
            {
                _SetzeEigenschaftInArtikelnummerZurueck(artikelnummerInformation);
            }

            _ErweitereArtikelInformationen(artikelnummerInformation, abbildung);
        }

        private T _HoleAbbildung(ServerParameter parameter, ArtikelnummerInformation artikelnummerInformation)
        {
            ObservableCollection<T> abbildungen = _HoleAbbildungen(parameter, artikelnummerInformation);

            string artikelnummerBestandteil = _SindDieArtikelEigenschaftenGueltig(artikelnummerInformation.Artikel)
                ? _ErmittleArtikelnummerBestandteil(_Parameter, artikelnummerInformation.Artikel) : string.Empty;
            bool aktuelleAbbildungIstInDerListeEnthalten = _AktuelleAbbildungIstInDerListeEnthalten(abbildungen,
                artikelnummerBestandteil);
            if (!aktuelleAbbildungIstInDerListeEnthalten)
            {
                return _GebeErstesElementAusSortierterListeZurueck(abbildungen);
            }

            return _GebeAktuelleAbbildungZurueck(abbildungen, artikelnummerBestandteil);
        }

        private T _GebeAktuelleAbbildungZurueck(IEnumerable<T> abbildungen, string aktuellerWert)
        {
            return abbildungen.First(x => aktuellerWert.StartsWith(x.Key));
        }

        private bool _AktuelleAbbildungIstInDerListeEnthalten(ObservableCollection<T> abbildungen, string aktuellerWert)
        {
            if (abbildungen == null || !abbildungen.Any(x => x != null))
            {
                return false;
            }

            return abbildungen.Any(x => aktuellerWert.StartsWith(x.Key));
        }

        /// <summary>
        ///     Holt eine Liste an Abbildungen.
        /// </summary>
        /// <param name="parameter">Serverparameter</param>
        /// <param name="artikelnummerInformation">Die Information für welche Abbildungen gefunden werden sollen.</param>
        /// <returns>Eine (gefilterte) Liste an Abbildungen.</returns>
        protected virtual ObservableCollection<T> _HoleAbbildungen(ServerParameter parameter, ArtikelnummerInformation artikelnummerInformation)
        {
            try
            {
                IList<Filterkriterium> filter = _ErstelleFilter(artikelnummerInformation.Artikelnummer);
                if (!filter.Any())
                {
                    return new ObservableCollection<T>();
                }

                return _Service.HoleAlleFuerFilter(parameter, filter);
            }
            catch (Exception)
            {
                return new ObservableCollection<T>();
            }
        }

        private static bool _ExistierenDieStammdaten(T abbildung)
        {
            return abbildung != null;
        }

        /// <summary>
        ///     Fügt einem Artikelinformationsobjekt Wert, Bezeichnung, Schlüssel hinzu,
        ///     welche für das Setzen der Artikelnummer benötigt werden.
        /// </summary>
        /// <param name="artikelnummerInformation">Das Informationsobjekt für die Artikelnummer.</param>
        /// <param name="abbildung">Die Abbildung, welche als Grundlage für die Information benötigt wird.</param>
        private void _ErweitereArtikelInformationen(ArtikelnummerInformation artikelnummerInformation, T abbildung)
        {
            if (abbildung == null)
            {
                abbildung = new T();
            }

            artikelnummerInformation.EigenschaftsInformationen.AddRange(_ErstelleEigenschaftsinformation(abbildung));
        }

        private void _ErweitereArtikelnummerMitPlatzhaltern(ArtikelnummerInformation artikelnummerInformation)
        {
            if ((artikelnummerInformation.Artikelnummer != null) && (artikelnummerInformation.Artikelnummer.Length >= Startindex + Laenge))
            {
                return;
            }

            artikelnummerInformation.Artikelnummer += _ErzeugeEinenStringMitPlatzhalterzeichen(artikelnummerInformation);
        }

        private string _ErzeugeEinenStringMitPlatzhalterzeichen(ArtikelnummerInformation artikelnummerInformation)
        {
            var gesamtLaenge = _GesamtLaengeDerArtikelNummer(artikelnummerInformation);

            if (Startindex >= gesamtLaenge)
            {
                return new string(_Platzhalter, Laenge);
            }

            return new string(_Platzhalter, Startindex + Laenge - gesamtLaenge);
        }

        private static int _GesamtLaengeDerArtikelNummer(ArtikelnummerInformation artikelnummerInformation)
        {
            var gesamtLaenge = 0;
            if (artikelnummerInformation.Artikelnummer != null)
            {
                gesamtLaenge = artikelnummerInformation.Artikelnummer.Length;
            }
            return gesamtLaenge;
        }

        private void _SetzeEigenschaftInArtikelnummerZurueck(ArtikelnummerInformation artikelnummerInformation)
        {
            artikelnummerInformation.Artikelnummer = artikelnummerInformation.Artikelnummer
                .ErsetzenAb(Startindex, new string(_Platzhalter, Laenge));
        }

        /// <summary>
        ///     Gibt das erste Element aus einer sortierten Liste zurück.
        /// </summary>
        /// <param name="liste">Die Liste an Elementen.</param>
        /// <returns>Das erste Element oder bei einem Fehler eine neue Instanz.</returns>
        protected virtual T _GebeErstesElementAusSortierterListeZurueck(ObservableCollection<T> liste)
        {
            try
            {
                return liste.Where(x => x != null)
                    .OrderBy(x => x.Key)
                    .FirstOrDefault();
            }
            catch (Exception)
            {
                return new T();
            }
        }

        /// <summary>
        ///     Ermittelt den Artikelnummerbestandteil an Hand der übergebenen Artikelnummer mithilfe der übergenenen Artikeleigenschaft. Handelt es sich dabei um die Standardimplementation,
        ///     d.h. es handelt sich nicht um derartige Bestandteil a la Sonderzeichen etc., wird die Artikelnummer mithilfe eines Datenzugriffes durchsucht um die Abbildung zu finden.
        ///     Wird keine Abbildung gefunden, werden Platzhalterzeichen für den Artikelnummerbestandteil zurückgegeben.
        /// </summary>
        /// <param name="parameter">Serverparameter</param>
        /// <param name="artikel">Das Artikelobjekt welchem der Bestandteil hinzugefügt werden soll.</param>
        /// <returns>Der Artikelnummerbestandteil.</returns>
        public Ergebnis<string> Ermittle(ServerParameter parameter, Artikel artikel)
        {
            if (_SindDieArtikelEigenschaftenGueltig(artikel))
            {
                return Ergebnis<string>.Erfolg(_ErstelleArtikelnummerBestandteilFuer(_ErmittleArtikelnummerBestandteil(parameter, artikel)));
            }

            return Ergebnis<string>.Fehlschlag(string.Empty, new string(_Platzhalter, Laenge));
        }

        private bool _SindDieArtikelEigenschaftenGueltig(Artikel artikel)
        {
            return artikel != null && _SindArtikelEigenschaftenEingetragen(artikel);
        }

        /// <summary>
        ///     Erstellt den anzufügenden Artikelnummerbestandteil an Hand der zur Verfügung stehenden Länge.
        ///     Ist er zu kurz, werden Platzhalterzeichen eingefäht, ist er zu lang, wird der Bestandteil abgeschnitten.
        /// </summary>
        /// <param name="artikelnummerBestandteil">Der zu prüfende Artikelnummerbestandteil.</param>
        /// <returns>Der anzuhängende Artikelnummerbestandteil.</returns>
        protected virtual string _ErstelleArtikelnummerBestandteilFuer(string artikelnummerBestandteil)
        {
            if (artikelnummerBestandteil.Length < Laenge)
            {
                return artikelnummerBestandteil.PadRight(Laenge, _Platzhalter);
            }
            return artikelnummerBestandteil.Substring(0, Laenge);
        }

        /// <summary>
        ///     Ermittelt den Artikelnummerbestandteil an Hand des Artikelobjekts.
        /// </summary>
        /// <param name="parameter">Serverparameter</param>
        /// <param name="artikel">Das Artikelobjekt.</param>
        /// <returns>Der im Artikelobjekt enthaltene Artikelnummerbestandteil.</returns>
        protected virtual string _ErmittleArtikelnummerBestandteil(ServerParameter parameter, Artikel artikel)
        {
            return string.Empty;
        }

        /// <summary>
        ///     Prüft, ob der Bestandteil eingetragen wurde.
        /// </summary>
        /// <param name="artikel">Der zu prüfende Artikel.</param>
        /// <returns>Ist der Bestandteil eingetragen oder nicht.</returns>
        protected abstract bool _SindArtikelEigenschaftenEingetragen(Artikel artikel);

        /// <summary>
        ///     Erstellt den Filter für der Suche nach einer Abbildung.
        /// </summary>
        /// <param name="artikelnummer">Die Artikelnummer, die der Filter verwenden soll.</param>
        /// <returns>Die Filterkriterien für die Suche nach der Abbildung.</returns>
        protected virtual IList<Filterkriterium> _ErstelleFilter(string artikelnummer)
        {
            if (_ArtikelnummerIstLeerOderZuKurz(artikelnummer))
            {
                return new List<Filterkriterium>();
            }

            return Filterkriterium.FilterkriterienFuer(Filtertyp.SQL, Operator.Like, _Feldname, artikelnummer.Substring(Startindex, Laenge) + "%");
        }

        private bool _ArtikelnummerIstLeerOderZuKurz(string artikelnummer)
        {
            return string.IsNullOrEmpty(artikelnummer) || (Startindex + Laenge > artikelnummer.Length);
        }
    }
}
